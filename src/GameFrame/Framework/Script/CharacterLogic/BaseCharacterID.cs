//玩家角色；(BaseCharacterID)(i + 1) 为第 i 个角色，none 与 Null 同为"无角色"（电脑NPC用 npc）
public enum BaseCharacterID
{
    Null,
    none = 0,
    Dust,
    Ninja,
    MonkeyKing,
    Chip,
    NPC
}
