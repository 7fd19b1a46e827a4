/// <summary>
/// PVP match modes, room state values, and room event codes with fixed numbers.
/// </summary>
public enum PVPMODE
{
    normal,
    ladder
}

public enum ROOMSTATE
{
    none,
    empty,
    readyMatch,
    isMatching,
    completeMatch,
    countDown,
    loading
}

//reqTriggerRoomEvent 的房间事件号，与 KBEPVP.onTriggerRoomEvent 一致
public enum RoomEvent
{
    ROOM_EVENT_ENTERROOMEVE = 11,
    ROOM_EVENT_READYFINISH = 12
}
