// Stand-in of the KBEngine client plug-in: Entity (the client side of a server entity)
namespace KBEngine
{
    using System.Collections.Generic;
    using UnityEngine;

    public class Entity
    {
        public int id = 0;
        public Vector3 position = Vector3.zero;
        public GameObject renderObj = null;
        internal bool inited = false;
        internal Dictionary<string, object> defpropertys = new Dictionary<string, object>();

        public virtual void __init__()
        {
        }

        public virtual void onEnterWorld()
        {
        }

        public virtual void onEnterSpace()
        {
        }

        public bool isPlayer()
        {
            return KBEngineApp.app != null && id == KBEngineApp.app.entity_id;
        }

        public object getDefinedPropterty(string name)
        {
            object v;
            defpropertys.TryGetValue(name, out v);
            return v;
        }

        public void baseCall(string methodname, params object[] arguments)
        {
            KBEngineApp.app.sendCall(this, methodname, arguments, false);
        }

        public void cellCall(string methodname, params object[] arguments)
        {
            KBEngineApp.app.sendCall(this, methodname, arguments, true);
        }
    }
}
