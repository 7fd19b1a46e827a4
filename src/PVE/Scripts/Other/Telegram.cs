/// <summary>
/// 实体间传递的消息
/// </summary>
public class Telegram
{
}
