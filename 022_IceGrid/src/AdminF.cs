#pragma warning disable 1591

namespace IceGrid
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
    public sealed class ServerStateHelper
    {
        public static void write(Ice.OutputStream ostr, ServerState v)
        {
            ostr.writeEnum((int)v, 6);
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public static ServerState read(Ice.InputStream istr)
        {
            return (ServerState)istr.readEnum(6);
        }
    }

    [System.Serializable]
    public class ObjectInfo : System.ICloneable
    {
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public Ice.ObjectPrx proxy;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public string type;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public ObjectInfo()
        {
            this.type  = "";
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public ObjectInfo(
            Ice.ObjectPrx proxy,
            string type)
        {
            this.proxy = proxy;
            this.type = type;
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public object Clone()
        {
            return MemberwiseClone();
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public override int GetHashCode()
        {
            int h_ = 5381;
            IceInternal.HashUtil.hashAdd(ref h_, "::IceGrid::ObjectInfo");
            IceInternal.HashUtil.hashAdd(ref h_, proxy);
            IceInternal.HashUtil.hashAdd(ref h_, type);
            return h_;
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public override bool Equals(object other)
        {
            if(ReferenceEquals(this, other))
            {
                return true;
            }
            if(other is null)
            {
                return false;
            }
            if(GetType() != other.GetType())
            {
                return false;
            }
            ObjectInfo obj = (ObjectInfo)other;
            if(proxy == null)
            {
                if(obj.proxy != null)
                {
                    return false;
                }
            }
            else if(!proxy.Equals(obj.proxy))
            {
                return false;
            }
            if(type == null)
            {
                if(obj.type != null)
                {
                    return false;
                }
            }
            else if(!type.Equals(obj.type))
            {
                return false;
            }
            return true;
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public static bool operator==(ObjectInfo lhs, ObjectInfo rhs)
        {
            return Equals(lhs, rhs);
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public static bool operator!=(ObjectInfo lhs, ObjectInfo rhs)
        {
            return !Equals(lhs, rhs);
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public void ice_writeMembers(Ice.OutputStream ostr)
        {
            ostr.writeProxy(this.proxy);
            ostr.writeString(this.type);
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public void ice_readMembers(Ice.InputStream istr)
        {
            this.proxy = istr.readProxy();
            this.type = istr.readString();
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public static void ice_write(Ice.OutputStream ostr, ObjectInfo v)
        {
            if(v is null)
            {
                _nullMarshalValue.ice_writeMembers(ostr);
            }
            else
            {
                v.ice_writeMembers(ostr);
            }
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public static ObjectInfo ice_read(Ice.InputStream istr)
        {
            var v = new ObjectInfo();
            v.ice_readMembers(istr);
            return v;
        }
        
        private static readonly ObjectInfo _nullMarshalValue = new ObjectInfo();
    }

    [System.Serializable]
    public class AdapterInfo : System.ICloneable
    {
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public string id;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public Ice.ObjectPrx proxy;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public string replicaGroupId;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public AdapterInfo()
        {
            this.id  = "";
            this.replicaGroupId  = "";
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public AdapterInfo(
            string id,
            Ice.ObjectPrx proxy,
            string replicaGroupId)
        {
            this.id = id;
            this.proxy = proxy;
            this.replicaGroupId = replicaGroupId;
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public object Clone()
        {
            return MemberwiseClone();
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public override int GetHashCode()
        {
            int h_ = 5381;
            IceInternal.HashUtil.hashAdd(ref h_, "::IceGrid::AdapterInfo");
            IceInternal.HashUtil.hashAdd(ref h_, id);
            IceInternal.HashUtil.hashAdd(ref h_, proxy);
            IceInternal.HashUtil.hashAdd(ref h_, replicaGroupId);
            return h_;
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public override bool Equals(object other)
        {
            if(ReferenceEquals(this, other))
            {
                return true;
            }
            if(other is null)
            {
                return false;
            }
            if(GetType() != other.GetType())
            {
                return false;
            }
            AdapterInfo obj = (AdapterInfo)other;
            if(id == null)
            {
                if(obj.id != null)
                {
                    return false;
                }
            }
            else if(!id.Equals(obj.id))
            {
                return false;
            }
            if(proxy == null)
            {
                if(obj.proxy != null)
                {
                    return false;
                }
            }
            else if(!proxy.Equals(obj.proxy))
            {
                return false;
            }
            if(replicaGroupId == null)
            {
                if(obj.replicaGroupId != null)
                {
                    return false;
                }
            }
            else if(!replicaGroupId.Equals(obj.replicaGroupId))
            {
                return false;
            }
            return true;
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public static bool operator==(AdapterInfo lhs, AdapterInfo rhs)
        {
            return Equals(lhs, rhs);
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public static bool operator!=(AdapterInfo lhs, AdapterInfo rhs)
        {
            return !Equals(lhs, rhs);
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public void ice_writeMembers(Ice.OutputStream ostr)
        {
            ostr.writeString(this.id);
            ostr.writeProxy(this.proxy);
            ostr.writeString(this.replicaGroupId);
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public void ice_readMembers(Ice.InputStream istr)
        {
            this.id = istr.readString();
            this.proxy = istr.readProxy();
            this.replicaGroupId = istr.readString();
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public static void ice_write(Ice.OutputStream ostr, AdapterInfo v)
        {
            if(v is null)
            {
                _nullMarshalValue.ice_writeMembers(ostr);
            }
            else
            {
                v.ice_writeMembers(ostr);
            }
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public static AdapterInfo ice_read(Ice.InputStream istr)
        {
            var v = new AdapterInfo();
            v.ice_readMembers(istr);
            return v;
        }
        
        private static readonly AdapterInfo _nullMarshalValue = new AdapterInfo();
    }

    [System.Serializable]
    public class ServerInfo : System.ICloneable
    {
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public string application;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public string uuid;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public int revision;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public string node;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public ServerDescriptor descriptor;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public string sessionId;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public ServerInfo()
        {
            this.application  = "";
            this.uuid  = "";
            this.node  = "";
            this.sessionId  = "";
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public ServerInfo(
            string application,
            string uuid,
            int revision,
            string node,
            ServerDescriptor descriptor,
            string sessionId)
        {
            this.application = application;
            this.uuid = uuid;
            this.revision = revision;
            this.node = node;
            this.descriptor = descriptor;
            this.sessionId = sessionId;
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public object Clone()
        {
            return MemberwiseClone();
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public override int GetHashCode()
        {
            int h_ = 5381;
            IceInternal.HashUtil.hashAdd(ref h_, "::IceGrid::ServerInfo");
            IceInternal.HashUtil.hashAdd(ref h_, application);
            IceInternal.HashUtil.hashAdd(ref h_, uuid);
            IceInternal.HashUtil.hashAdd(ref h_, revision);
            IceInternal.HashUtil.hashAdd(ref h_, node);
            IceInternal.HashUtil.hashAdd(ref h_, descriptor);
            IceInternal.HashUtil.hashAdd(ref h_, sessionId);
            return h_;
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public override bool Equals(object other)
        {
            if(ReferenceEquals(this, other))
            {
                return true;
            }
            if(other is null)
            {
                return false;
            }
            if(GetType() != other.GetType())
            {
                return false;
            }
            ServerInfo obj = (ServerInfo)other;
            if(application == null)
            {
                if(obj.application != null)
                {
                    return false;
                }
            }
            else if(!application.Equals(obj.application))
            {
                return false;
            }
            if(uuid == null)
            {
                if(obj.uuid != null)
                {
                    return false;
                }
            }
            else if(!uuid.Equals(obj.uuid))
            {
                return false;
            }
            if(!revision.Equals(obj.revision))
            {
                return false;
            }
            if(node == null)
            {
                if(obj.node != null)
                {
                    return false;
                }
            }
            else if(!node.Equals(obj.node))
            {
                return false;
            }
            if(descriptor == null)
            {
                if(obj.descriptor != null)
                {
                    return false;
                }
            }
            else if(!descriptor.Equals(obj.descriptor))
            {
                return false;
            }
            if(sessionId == null)
            {
                if(obj.sessionId != null)
                {
                    return false;
                }
            }
            else if(!sessionId.Equals(obj.sessionId))
            {
                return false;
            }
            return true;
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public static bool operator==(ServerInfo lhs, ServerInfo rhs)
        {
            return Equals(lhs, rhs);
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public static bool operator!=(ServerInfo lhs, ServerInfo rhs)
        {
            return !Equals(lhs, rhs);
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public void ice_writeMembers(Ice.OutputStream ostr)
        {
            ostr.writeString(this.application);
            ostr.writeString(this.uuid);
            ostr.writeInt(this.revision);
            ostr.writeString(this.node);
            ostr.writeValue(this.descriptor);
            ostr.writeString(this.sessionId);
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public void ice_readMembers(Ice.InputStream istr)
        {
            this.application = istr.readString();
            this.uuid = istr.readString();
            this.revision = istr.readInt();
            this.node = istr.readString();
            istr.readValue<ServerDescriptor>(v => {
                this.descriptor = v;
            });
            this.sessionId = istr.readString();
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public static void ice_write(Ice.OutputStream ostr, ServerInfo v)
        {
            if(v is null)
            {
                _nullMarshalValue.ice_writeMembers(ostr);
            }
            else
            {
                v.ice_writeMembers(ostr);
            }
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public static ServerInfo ice_read(Ice.InputStream istr)
        {
            var v = new ServerInfo();
            v.ice_readMembers(istr);
            return v;
        }

        private static readonly ServerInfo _nullMarshalValue = new ServerInfo();
    }

    [System.Serializable]
    public class NodeInfo : System.ICloneable
    {
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public string name;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public string os;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public string hostname;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public string release;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public string version;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public string machine;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public int nProcessors;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public string dataDir;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public NodeInfo()
        {
            this.name  = "";
            this.os  = "";
            this.hostname  = "";
            this.release  = "";
            this.version  = "";
            this.machine  = "";
            this.dataDir  = "";
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public NodeInfo(
            string name,
            string os,
            string hostname,
            string release,
            string version,
            string machine,
            int nProcessors,
            string dataDir)
        {
            this.name = name;
            this.os = os;
            this.hostname = hostname;
            this.release = release;
            this.version = version;
            this.machine = machine;
            this.nProcessors = nProcessors;
            this.dataDir = dataDir;
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public object Clone()
        {
            return MemberwiseClone();
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public override int GetHashCode()
        {
            int h_ = 5381;
            IceInternal.HashUtil.hashAdd(ref h_, "::IceGrid::NodeInfo");
            IceInternal.HashUtil.hashAdd(ref h_, name);
            IceInternal.HashUtil.hashAdd(ref h_, os);
            IceInternal.HashUtil.hashAdd(ref h_, hostname);
            IceInternal.HashUtil.hashAdd(ref h_, release);
            IceInternal.HashUtil.hashAdd(ref h_, version);
            IceInternal.HashUtil.hashAdd(ref h_, machine);
            IceInternal.HashUtil.hashAdd(ref h_, nProcessors);
            IceInternal.HashUtil.hashAdd(ref h_, dataDir);
            return h_;
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public override bool Equals(object other)
        {
            if(ReferenceEquals(this, other))
            {
                return true;
            }
            if(other is null)
            {
                return false;
            }
            if(GetType() != other.GetType())
            {
                return false;
            }
            NodeInfo obj = (NodeInfo)other;
            if(name == null)
            {
                if(obj.name != null)
                {
                    return false;
                }
            }
            else if(!name.Equals(obj.name))
            {
                return false;
            }
            if(os == null)
            {
                if(obj.os != null)
                {
                    return false;
                }
            }
            else if(!os.Equals(obj.os))
            {
                return false;
            }
            if(hostname == null)
            {
                if(obj.hostname != null)
                {
                    return false;
                }
            }
            else if(!hostname.Equals(obj.hostname))
            {
                return false;
            }
            if(release == null)
            {
                if(obj.release != null)
                {
                    return false;
                }
            }
            else if(!release.Equals(obj.release))
            {
                return false;
            }
            if(version == null)
            {
                if(obj.version != null)
                {
                    return false;
                }
            }
            else if(!version.Equals(obj.version))
            {
                return false;
            }
            if(machine == null)
            {
                if(obj.machine != null)
                {
                    return false;
                }
            }
            else if(!machine.Equals(obj.machine))
            {
                return false;
            }
            if(!nProcessors.Equals(obj.nProcessors))
            {
                return false;
            }
            if(dataDir == null)
            {
                if(obj.dataDir != null)
                {
                    return false;
                }
            }
            else if(!dataDir.Equals(obj.dataDir))
            {
                return false;
            }
            return true;
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public static bool operator==(NodeInfo lhs, NodeInfo rhs)
        {
            return Equals(lhs, rhs);
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public static bool operator!=(NodeInfo lhs, NodeInfo rhs)
        {
            return !Equals(lhs, rhs);
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public void ice_writeMembers(Ice.OutputStream ostr)
        {
            ostr.writeString(this.name);
            ostr.writeString(this.os);
            ostr.writeString(this.hostname);
            ostr.writeString(this.release);
            ostr.writeString(this.version);
            ostr.writeString(this.machine);
            ostr.writeInt(this.nProcessors);
            ostr.writeString(this.dataDir);
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public void ice_readMembers(Ice.InputStream istr)
        {
            this.name = istr.readString();
            this.os = istr.readString();
            this.hostname = istr.readString();
            this.release = istr.readString();
            this.version = istr.readString();
            this.machine = istr.readString();
            this.nProcessors = istr.readInt();
            this.dataDir = istr.readString();
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public static void ice_write(Ice.OutputStream ostr, NodeInfo v)
        {
            if(v is null)
            {
                _nullMarshalValue.ice_writeMembers(ostr);
            }
            else
            {
                v.ice_writeMembers(ostr);
            }
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public static NodeInfo ice_read(Ice.InputStream istr)
        {
            var v = new NodeInfo();
            v.ice_readMembers(istr);
            return v;
        }
        
        private static readonly NodeInfo _nullMarshalValue = new NodeInfo();
    }

    [System.Serializable]
    public class RegistryInfo : System.ICloneable
    {
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public string name;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public string hostname;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public RegistryInfo()
        {
            this.name  = "";
            this.hostname  = "";
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public RegistryInfo(
            string name,
            string hostname)
        {
            this.name = name;
            this.hostname = hostname;
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public object Clone()
        {
            return MemberwiseClone();
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public override int GetHashCode()
        {
            int h_ = 5381;
            IceInternal.HashUtil.hashAdd(ref h_, "::IceGrid::RegistryInfo");
            IceInternal.HashUtil.hashAdd(ref h_, name);
            IceInternal.HashUtil.hashAdd(ref h_, hostname);
            return h_;
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public override bool Equals(object other)
        {
            if(ReferenceEquals(this, other))
            {
                return true;
            }
            if(other is null)
            {
                return false;
            }
            if(GetType() != other.GetType())
            {
                return false;
            }
            RegistryInfo obj = (RegistryInfo)other;
            if(name == null)
            {
                if(obj.name != null)
                {
                    return false;
                }
            }
            else if(!name.Equals(obj.name))
            {
                return false;
            }
            if(hostname == null)
            {
                if(obj.hostname != null)
                {
                    return false;
                }
            }
            else if(!hostname.Equals(obj.hostname))
            {
                return false;
            }
            return true;
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public static bool operator==(RegistryInfo lhs, RegistryInfo rhs)
        {
            return Equals(lhs, rhs);
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public static bool operator!=(RegistryInfo lhs, RegistryInfo rhs)
        {
            return !Equals(lhs, rhs);
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public void ice_writeMembers(Ice.OutputStream ostr)
        {
            ostr.writeString(this.name);
            ostr.writeString(this.hostname);
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public void ice_readMembers(Ice.InputStream istr)
        {
            this.name = istr.readString();
            this.hostname = istr.readString();
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public static void ice_write(Ice.OutputStream ostr, RegistryInfo v)
        {
            if(v is null)
            {
                _nullMarshalValue.ice_writeMembers(ostr);
            }
            else
            {
                v.ice_writeMembers(ostr);
            }
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public static RegistryInfo ice_read(Ice.InputStream istr)
        {
            var v = new RegistryInfo();
            v.ice_readMembers(istr);
            return v;
        }
        
        private static readonly RegistryInfo _nullMarshalValue = new RegistryInfo();
    }

    [System.Serializable]
    public struct LoadInfo
    {
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public float avg1;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public float avg5;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public float avg15;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public LoadInfo(
            float avg1,
            float avg5,
            float avg15)
        {
            this.avg1 = avg1;
            this.avg5 = avg5;
            this.avg15 = avg15;
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public override int GetHashCode()
        {
            int h_ = 5381;
            IceInternal.HashUtil.hashAdd(ref h_, "::IceGrid::LoadInfo");
            IceInternal.HashUtil.hashAdd(ref h_, avg1);
            IceInternal.HashUtil.hashAdd(ref h_, avg5);
            IceInternal.HashUtil.hashAdd(ref h_, avg15);
            return h_;
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public override bool Equals(object other)
        {
            if(!(other is LoadInfo))
            {
                return false;
            }
            LoadInfo obj = (LoadInfo)other;
            if(!this.avg1.Equals(obj.avg1))
            {
                return false;
            }
            if(!this.avg5.Equals(obj.avg5))
            {
                return false;
            }
            if(!this.avg15.Equals(obj.avg15))
            {
                return false;
            }
            return true;
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public static bool operator==(LoadInfo lhs, LoadInfo rhs)
        {
            return Equals(lhs, rhs);
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public static bool operator!=(LoadInfo lhs, LoadInfo rhs)
        {
            return !Equals(lhs, rhs);
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public void ice_writeMembers(Ice.OutputStream ostr)
        {
            ostr.writeFloat(this.avg1);
            ostr.writeFloat(this.avg5);
            ostr.writeFloat(this.avg15);
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public void ice_readMembers(Ice.InputStream istr)
        {
            this.avg1 = istr.readFloat();
            this.avg5 = istr.readFloat();
            this.avg15 = istr.readFloat();
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public static void ice_write(Ice.OutputStream ostr, LoadInfo v)
        {
            v.ice_writeMembers(ostr);
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public static LoadInfo ice_read(Ice.InputStream istr)
        {
            var v = new LoadInfo();
            v.ice_readMembers(istr);
            return v;
        }
    }
}
#pragma warning restore 1591
