/*
 * Subclass of KBEMain whose Init logs, installs events, then initializes the KBEngine client.
 */
using UnityEngine;
using KBEngine;

/// <summary>
/// 这个类只作为一个定义，
/// 用途是方便主工程中包含的各个模块中都可以使用这个类定义中的功能。
/// </summary>
public class ClientMain : KBEMain
{
	public ClientMain (){}
	
	public void Init()
	{
		MyDebug.Log ("clientapp::start()");
		installEvents();
		initKBEngine();
    }
}
