// The older name of Debugger, kept for its callers.
public class MyDebug : Debugger
{
}
