//关卡电脑角色的NPC形象，名字即 Ragdoll/Body、LWFSprites/Characters 下的资源名
public enum NPCID
{
    Null,
    Resident_1
}
