/*
 * Grade ranking scroll that uses RankScollBase unchanged.
 */
using UnityEngine;

public class GradeRankScroll : RankScollBase
{
}
