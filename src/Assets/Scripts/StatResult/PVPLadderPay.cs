/// <summary>
/// 天梯对战的结算支付（结算栏只声明了此字段）
/// </summary>
public class PVPLadderPay
{
}
