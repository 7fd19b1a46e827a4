//邮件来源：0 系统，1 好友
public enum MailSource
{
    sys,
    frd
}
