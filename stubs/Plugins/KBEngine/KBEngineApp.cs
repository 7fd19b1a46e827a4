// Stand-in of the KBEngine client plug-in: KBEngineApp (the client's connection to the server stand-in in stubs/Server)
namespace KBEngine
{
    using System;
    using System.Collections.Generic;
    using KBEServer;

    public class KBEngineArgs
    {
        public string ip = "127.0.0.1";
        public int port = 20013;
    }

    public class KBEngineApp
    {
        public static KBEngineApp app = null;

        public ulong entity_uuid = 0;
        public int entity_id = 0;
        string username = "";
        string password = "";
        Dictionary<int, Entity> entities = new Dictionary<int, Entity>();

        KBEngineArgs _args;
        byte[] _serverdatas = new byte[0];
        byte[] _clientdatas = new byte[0];
        Link link;
        Queue<Action> pending = new Queue<Action>();

        /// <summary>
        /// The error texts are a fixed table here, while the KBEngine client gets its error
        /// descriptions from the server.
        /// </summary>
        static readonly string[] errs =
        {
            "success", "server is not ready", "server is overloaded", "illegal login",
            "wrong account name or password", "illegal account name", "wrong password", "account creation failed",
            "server is busy", "the account logged in from elsewhere", "the account is online", "the proxy was destroyed",
            "entity definitions do not match", "server is shutting down", "illegal mail address", "account is locked",
            "account has expired", "account is not activated", "client version does not match", "operation failed",
            "server is starting", "registration is closed", "mail cannot be used", "account not found", "database error",
        };

        // the connection to the server stand-in; what the server sends arrives on the next process()
        class Link : Session
        {
            public KBEngineApp owner;

            internal override void Send(string kind, int eid, string name, object[] args)
            {
                owner.pending.Enqueue(() => owner.receive(this, kind, eid, name, args));
            }
        }

        public KBEngineApp(KBEngineArgs args)
        {
            if (app != null)
                app.destroy();
            app = this;
            _args = args;
            Event.registerIn("login", this, "login");
            Event.registerIn("reLoginBaseapp", this, "reLoginBaseapp");
        }

        public void destroy()
        {
            close(false);
            Event.deregisterIn(this);
            if (app == this)
                app = null;
        }

        public KBEngineArgs getInitArgs()
        {
            return _args;
        }

        public Entity player()
        {
            Entity e;
            entities.TryGetValue(entity_id, out e);
            return e;
        }

        public string serverErr(ushort id)
        {
            return id < errs.Length ? errs[id] : "server error " + id;
        }

        public byte[] serverdatas()
        {
            return _serverdatas;
        }

        public void login(string username, string password, byte[] datas)
        {
            this.username = username;
            this.password = password;
            _clientdatas = datas ?? new byte[0];
            if (connect())
                Server.login(link, username, password, _clientdatas);
        }

        public void reLoginBaseapp()
        {
            login(username, password, _clientdatas);
        }

        // runs what the server sent since the last call; KBEMain calls it every frame
        public void process()
        {
            Server.tick();
            for (int n = pending.Count; n > 0 && pending.Count > 0; n--)
                pending.Dequeue()();
        }

        internal void sendCall(Entity e, string method, object[] args, bool cell)
        {
            if (link == null)
            {
                Dbg.ERROR_MSG("KBEngineApp: " + method + " while not connected");
                return;
            }
            Server.call(link, e.id, method, args, cell);
        }

        bool connect()
        {
            close(true);
            bool ok = Server.listens(_args.ip, _args.port);
            if (ok)
                link = new Link { owner = this };
            Event.fireOut("onConnectStatus", ok);
            return ok;
        }

        void close(bool fire)
        {
            if (link == null)
                return;
            Server.disconnect(link);
            link = null;
            reset();
            if (fire)
                Event.fireOut("onDisableConnect");
        }

        void reset()
        {
            entities.Clear();
            entity_id = 0;
            entity_uuid = 0;
        }

        void receive(Link from, string kind, int eid, string name, object[] args)
        {
            if (from != link)
                return;
            Entity e;
            entities.TryGetValue(eid, out e);
            switch (kind)
            {
                case "created":
                    entity_uuid = (ulong)args[0];
                    entity_id = eid;
                    create(eid, name, (Dictionary<string, object>)args[1]);
                    break;
                case "enter":
                    if (e == null)
                        create(eid, name, (Dictionary<string, object>)args[0]);
                    break;
                case "call":
                    if (e != null)
                        Event.invoke(e, name, args);
                    break;
                case "prop":
                    if (e != null)
                    {
                        object old = e.getDefinedPropterty(name);
                        e.defpropertys[name] = args[0];
                        if (e.inited && e.GetType().GetMethod("set_" + name) != null)
                            Event.invoke(e, "set_" + name, new object[] { old });
                    }
                    break;
                case "failed":
                    _serverdatas = (byte[])args[1];
                    link = null;
                    Event.fireOut("onLoginFailed", args[0]);
                    break;
                case "kicked":
                    Event.fireOut("onKicked", args[0]);
                    break;
                case "closed":
                    link = null;
                    reset();
                    Event.fireOut("onDisableConnect");
                    break;
            }
        }

        void create(int eid, string className, Dictionary<string, object> props)
        {
            Type t = null;
            foreach (System.Reflection.Assembly a in System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(typeof(Entity).Assembly).Assemblies)
                if ((t = a.GetType("KBEngine." + className)) != null)
                    break;
            if (t == null)
            {
                Dbg.ERROR_MSG("KBEngineApp: no entity class KBEngine." + className);
                return;
            }
            Entity e = (Entity)Activator.CreateInstance(t);
            e.id = eid;
            foreach (KeyValuePair<string, object> p in props)
                e.defpropertys[p.Key] = p.Value;
            entities[eid] = e;
            e.__init__();
            e.inited = true;
            e.onEnterWorld();
        }
    }
}
