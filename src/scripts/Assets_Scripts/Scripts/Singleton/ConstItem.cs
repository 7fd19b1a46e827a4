/*
 * Integer codes exposed to Lua for chat channels, genders, scenes, item types, costume slots, team
 * states and operations, match messages, room events, PVP modes, rank filters and friend-invite
 * messages. Each group numbers its codes on its own, so values from different groups overlap and
 * mean something only inside their own group.
 */
using UnityEngine;
using SLua;

[SLua.CustomLuaClass]
public class ConstItem {
	
	/// <summary>
	/// A static, non-readonly array, so its contents can be changed at runtime, unlike the
	/// constants.
	/// </summary>
	public static int[] FemaleCharacters = new int[]{2};
	
	public const int CharacterNum = 2;
	public const int CHANNEL_DIALOG = 0;
	public const int CHANNEL_TIP = 1;
	public const int CHANNEL_WORLD = 2;
	public const int CHANNEL_PRIVATE = 3;
	public const int CHANNEL_ROOM = 4;
	
	/// <summary>
	/// The gender codes run from 0 to 3.
	/// </summary>
	public const int GENDER_FEMALE = 0;
	public const int GENDER_MALE = 1;
	public const int GENDER_NULL = 2;
	public const int GENDER_COMMON = 3;
	
	public const int SCENE_UI = 0;
	public const int SCENE_GAME = 1;
	
	/// <summary>
	/// Item type codes start at 1, and 0 is not defined here.
	/// </summary>
	public const int ITEM_CHARACTER = 1;
	public const int ITEM_MOUNT = 2;
	public const int ITEM_COSTUME = 3;
	public const int ITEM_COIN = 4;
	public const int ITEM_DIAMOND = 5;
	public const int ITEM_ENERGY = 6;
	public const int ITEM_EXP = 7;
	public const int ITEM_PVPCREDIT = 8;
	public const int ITEM_VIP = 9;
	public const int ITEM_1000COINTICKET = 10;
	public const int ITEM_10DIAMONDTICKET = 11;
	public const int ITEM_NOMALRAFFLETICKET = 12;
	public const int ITEM_TOPRAFFLETICKET = 13;
	public const int ITEM_EGGCHIP3 = 14;
	public const int ITEM_CHARACTERCHIP1 = 15;
	public const int ITEM_CUPNUM = 16;
	
	/// <summary>
	/// Costume slot codes 0 to 3.
	/// </summary>
	public const int COSTUME_Head = 0;
	public const int COSTUME_Face = 1;
	public const int COSTUME_Body = 2;
	public const int COSTUME_Exhaust = 3;
	
	/// <summary>
	/// Team state codes. TEAM_STATE_START has the same value as TEAM_STATE_FIND, so a comparison
	/// with either matches both.
	/// </summary>
	public const int TEAM_STATE_HIDE = 1;
	public const int TEAM_STATE_SHOW = 2;
	public const int TEAM_STATE_BEADD = 3;
	public const int TEAM_STATE_FIND = 4;
	
	public const int TEAM_STATE_START = 4;
	
	/// <summary>
	/// Team operation codes 1 to 10.
	/// </summary>
	public const int TEAM_CREATE = 1;
	public const int TEAM_ADD = 2;
	public const int TEAM_SUB = 3;
	public const int TEAM_REMOVE = 4;
	public const int TEAM_REPLACE = 5;
	public const int TEAM_CANCEL = 6;
	public const int TEAM_INVITE = 7;
	public const int TEAM_STARTMATCH = 8;
	public const int TEAM_CANCELMATCH = 9;
	public const int TEAM_KICK = 10;
	
	public const int MSG_START_MATCH = 0;
	public const int MSG_CANCEL_MATCH = 1;
	
	/// <summary>
	/// Room event codes 0 to 15, where 0 is the named no-event value.
	/// </summary>
	public const int ROOM_EVENT_NONE = 0;
	public const int ROOM_EVENT_JUMP = 1;
	public const int ROOM_EVENT_JUMPFINISH = 2;
	public const int ROOM_EVENT_SKILLRELS = 3;
	public const int ROOM_EVENT_MOUNTRELS = 4;
	public const int ROOM_EVENT_DEATH = 5;
	public const int ROOM_EVENT_REVIVE = 6;
	public const int ROOM_EVENT_HEART = 7;
	public const int ROOM_EVENT_LOAD = 8;
	public const int ROOM_EVENT_UPLOAD = 9;
	public const int ROOM_EVENT_LOADFINISH = 10;
	public const int ROOM_EVENT_READY = 11;
	public const int ROOM_EVENT_READYFINISH = 12;
	public const int ROOM_EVENT_GAMEFINISH = 13;
	public const int ROOM_EVENT_FINISHCOUNTDOWN = 14;
	public const int ROOM_EVENT_LEAVE = 15;
	
	
	
	/// <summary>
	/// PVP mode codes 0 to 2.
	/// </summary>
	public const int PVP_NORMAL = 0;
	public const int PVP_CLADDER = 1;
	public const int PVP_DLADDER = 2;
	
	/// <summary>
	/// Rank codes: three types, two user scopes and two time ranges, each numbered from 0.
	/// </summary>
	public const int RANK_TYPE_PVP = 0;
	public const int RANK_TYPE_EXTRA = 1;
	public const int RANK_TYPE_START = 2;
	
	public const int RANK_USER_ME = 0;
	public const int RANK_USER_FRIEND = 1;
	
	public const int RANK_TIME_NOW = 0;
	public const int RANK_TIME_LAST = 1;
	
	/// <summary>
	/// Friend-invite message codes 1 to 4.
	/// </summary>
	public const int MSG_INVITE_FRIEND_ADD = 1;
	public const int MSG_INVITE_FRIEND_ACCEPT = 2;
	public const int MSG_INVITE_FRIEND_REFUSE = 3;
	public const int MSG_INVITE_FRIEND_LEAVE = 4;
}
