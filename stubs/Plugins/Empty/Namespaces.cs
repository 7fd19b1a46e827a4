// Stand-in for namespaces the scripts only name in `using` lines (HOTween, PathologicalGames, LitJson, LWF, Skill, LANNETRAMsgBuf): one public marker type each, so the namespace exists.
namespace Holoville.HOTween
{
    public static class HOTweenNamespace
    {
    }
}

namespace PathologicalGames
{
    public static class PathologicalGamesNamespace
    {
    }
}

namespace LitJson
{
    public static class LitJsonNamespace
    {
    }
}

namespace LWF
{
    public static class LWFNamespace
    {
    }
}

namespace Skill
{
    public static class SkillNamespace
    {
    }
}

namespace LANNETRAMsgBuf
{
    public static class LANNETRAMsgBufNamespace
    {
    }
}
