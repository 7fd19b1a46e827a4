/*
 * Forwards rank events from the server to RankSystem. Full rank data always passes through, while
 * rank callbacks pass only when timeType and userType are both 0.
 */
using UnityEngine;

public class KBERank : KBEBase {
    public KBERank() {

    }

    public override void InstallEvents() {
        KBEngine.Event.registerOut("onGetRankData", this, "onGetRankData");

        KBEngine.Event.registerOut("onRankCallBack", this, "onRankCallBack");

    }

    public void onGetRankData(int rankType, int userType, int timeType, System.Collections.Generic.List<object> datas) {
        RankSystem.SetRankData(rankType, userType, timeType, datas);
    }

    public void onRankCallBack(int rankType, int userType, int timeType, string param) {
        if (timeType == 0 && userType == 0) {
            RankSystem.SetRankCallBack(rankType, param);
        }
    }
}
