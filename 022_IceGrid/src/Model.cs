namespace IceGrid
{

[System.Serializable]
public class ApplicationInfo : System.ICloneable
{
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public string uuid;

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public long createTime;

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public string createUser;

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public long updateTime;

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public string updateUser;

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public int revision;

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public ApplicationDescriptor descriptor;

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public ApplicationInfo()
    {
        uuid = "";
        createUser = "";
        updateUser = "";
        descriptor = new IceGrid.ApplicationDescriptor();
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public ApplicationInfo(string uuid, long createTime, string createUser, long updateTime, string updateUser, int revision, IceGrid.ApplicationDescriptor descriptor)
    {
        this.uuid = uuid;
        this.createTime = createTime;
        this.createUser = createUser;
        this.updateTime = updateTime;
        this.updateUser = updateUser;
        this.revision = revision;
        this.descriptor = descriptor;
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public object Clone()
    {
        return MemberwiseClone();
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override int GetHashCode() 
    {
        int h_ = 5381;
        IceInternal.HashUtil.hashAdd(ref h_, "::IceGrid::ApplicationInfo");
        IceInternal.HashUtil.hashAdd(ref h_, uuid);
        IceInternal.HashUtil.hashAdd(ref h_, createTime);
        IceInternal.HashUtil.hashAdd(ref h_, createUser);
        IceInternal.HashUtil.hashAdd(ref h_, updateTime);
        IceInternal.HashUtil.hashAdd(ref h_, updateUser);
        IceInternal.HashUtil.hashAdd(ref h_, revision);
        IceInternal.HashUtil.hashAdd(ref h_, descriptor);
        return h_;
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override bool Equals(object other)
    {
        if(ReferenceEquals(this, other))
        {
            return true;
        }
        if(other == null)
        {
            return false;
        }
        if(GetType() != other.GetType())
        {
            return false;
        }
        ApplicationInfo o = (ApplicationInfo)other;
        if(uuid == null)
        {
            if(o.uuid != null)
            {
                return false;
            }
        }
        else if(!uuid.Equals(o.uuid))
        {
            return false;
        }
        if(!createTime.Equals(o.createTime))
        {
            return false;
        }
        if(createUser == null)
        {
            if(o.createUser != null)
            {
                return false;
            }
        }
        else if(!createUser.Equals(o.createUser))
        {
            return false;
        }
        if(!updateTime.Equals(o.updateTime))
        {
            return false;
        }
        if(updateUser == null)
        {
            if(o.updateUser != null)
            {
                return false;
            }
        }
        else if(!updateUser.Equals(o.updateUser))
        {
            return false;
        }
        if(!revision.Equals(o.revision))
        {
            return false;
        }
        if(descriptor == null)
        {
            if(o.descriptor != null)
            {
                return false;
            }
        }
        else if(!descriptor.Equals(o.descriptor))
        {
            return false;
        }
        return true;
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public static bool operator==(ApplicationInfo lhs, ApplicationInfo rhs)
    {
        return Equals(lhs, rhs);
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public static bool operator!=(ApplicationInfo lhs, ApplicationInfo rhs)
    {
        return !Equals(lhs, rhs);
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public void ice_writeMembers(Ice.OutputStream ostr)
    {
        ostr.writeString(uuid);
        ostr.writeLong(createTime);
        ostr.writeString(createUser);
        ostr.writeLong(updateTime);
        ostr.writeString(updateUser);
        ostr.writeInt(revision);
        ApplicationDescriptor.ice_write(ostr, descriptor);
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public void ice_readMembers(Ice.InputStream istr)
    {
        uuid = istr.readString();
        createTime = istr.readLong();
        createUser = istr.readString();
        updateTime = istr.readLong();
        updateUser = istr.readString();
        revision = istr.readInt();
        descriptor = IceGrid.ApplicationDescriptor.ice_read(istr);
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public static void ice_write(Ice.OutputStream ostr, ApplicationInfo v)
    {
        if(v == null)
        {
            _nullMarshalValue.ice_writeMembers(ostr);
        }
        else
        {
            v.ice_writeMembers(ostr);
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public static ApplicationInfo ice_read(Ice.InputStream istr)
    {
        ApplicationInfo v = new ApplicationInfo();
        v.ice_readMembers(istr);
        return v;
    }

    private static readonly ApplicationInfo _nullMarshalValue = new ApplicationInfo();
}

[System.Serializable]
public class ApplicationUpdateInfo : System.ICloneable
{
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public long updateTime;

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public string updateUser;

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public int revision;

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public ApplicationUpdateDescriptor descriptor;

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public ApplicationUpdateInfo()
    {
        updateUser = "";
        descriptor = new IceGrid.ApplicationUpdateDescriptor();
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public ApplicationUpdateInfo(long updateTime, string updateUser, int revision, IceGrid.ApplicationUpdateDescriptor descriptor)
    {
        this.updateTime = updateTime;
        this.updateUser = updateUser;
        this.revision = revision;
        this.descriptor = descriptor;
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public object Clone()
    {
        return MemberwiseClone();
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override int GetHashCode() 
    {
        int h_ = 5381;
        IceInternal.HashUtil.hashAdd(ref h_, "::IceGrid::ApplicationUpdateInfo");
        IceInternal.HashUtil.hashAdd(ref h_, updateTime);
        IceInternal.HashUtil.hashAdd(ref h_, updateUser);
        IceInternal.HashUtil.hashAdd(ref h_, revision);
        IceInternal.HashUtil.hashAdd(ref h_, descriptor);
        return h_;
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override bool Equals(object other)
    {
        if(ReferenceEquals(this, other))
        {
            return true;
        }
        if(other == null)
        {
            return false;
        }
        if(GetType() != other.GetType())
        {
            return false;
        }
        ApplicationUpdateInfo o = (ApplicationUpdateInfo)other;
        if(!updateTime.Equals(o.updateTime))
        {
            return false;
        }
        if(updateUser == null)
        {
            if(o.updateUser != null)
            {
                return false;
            }
        }
        else if(!updateUser.Equals(o.updateUser))
        {
            return false;
        }
        if(!revision.Equals(o.revision))
        {
            return false;
        }
        if(descriptor == null)
        {
            if(o.descriptor != null)
            {
                return false;
            }
        }
        else if(!descriptor.Equals(o.descriptor))
        {
            return false;
        }
        return true;
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public static bool operator==(ApplicationUpdateInfo lhs, ApplicationUpdateInfo rhs)
    {
        return Equals(lhs, rhs);
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public static bool operator!=(ApplicationUpdateInfo lhs, ApplicationUpdateInfo rhs)
    {
        return !Equals(lhs, rhs);
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public void ice_writeMembers(Ice.OutputStream ostr)
    {
        ostr.writeLong(updateTime);
        ostr.writeString(updateUser);
        ostr.writeInt(revision);
        ApplicationUpdateDescriptor.ice_write(ostr, descriptor);
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public void ice_readMembers(Ice.InputStream istr)
    {
        updateTime = istr.readLong();
        updateUser = istr.readString();
        revision = istr.readInt();
        descriptor = IceGrid.ApplicationUpdateDescriptor.ice_read(istr);
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public static void ice_write(Ice.OutputStream ostr, ApplicationUpdateInfo v)
    {
        if(v == null)
        {
            _nullMarshalValue.ice_writeMembers(ostr);
        }
        else
        {
            v.ice_writeMembers(ostr);
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public static ApplicationUpdateInfo ice_read(Ice.InputStream istr)
    {
        ApplicationUpdateInfo v = new ApplicationUpdateInfo();
        v.ice_readMembers(istr);
        return v;
    }

    private static readonly ApplicationUpdateInfo _nullMarshalValue = new ApplicationUpdateInfo();
}

[System.Serializable]
public class ServerDynamicInfo : System.ICloneable
{
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public string id;

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public ServerState state;

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public int pid;

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public bool enabled;

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public ServerDynamicInfo()
    {
        id = "";
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public ServerDynamicInfo(string id, IceGrid.ServerState state, int pid, bool enabled)
    {
        this.id = id;
        this.state = state;
        this.pid = pid;
        this.enabled = enabled;
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public object Clone()
    {
        return MemberwiseClone();
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override int GetHashCode() 
    {
        int h_ = 5381;
        IceInternal.HashUtil.hashAdd(ref h_, "::IceGrid::ServerDynamicInfo");
        IceInternal.HashUtil.hashAdd(ref h_, id);
        IceInternal.HashUtil.hashAdd(ref h_, state);
        IceInternal.HashUtil.hashAdd(ref h_, pid);
        IceInternal.HashUtil.hashAdd(ref h_, enabled);
        return h_;
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override bool Equals(object other)
    {
        if(ReferenceEquals(this, other))
        {
            return true;
        }
        if(other == null)
        {
            return false;
        }
        if(GetType() != other.GetType())
        {
            return false;
        }
        ServerDynamicInfo o = (ServerDynamicInfo)other;
        if(id == null)
        {
            if(o.id != null)
            {
                return false;
            }
        }
        else if(!id.Equals(o.id))
        {
            return false;
        }
        if(!state.Equals(o.state))
        {
            return false;
        }
        if(!pid.Equals(o.pid))
        {
            return false;
        }
        if(!enabled.Equals(o.enabled))
        {
            return false;
        }
        return true;
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public static bool operator==(ServerDynamicInfo lhs, ServerDynamicInfo rhs)
    {
        return Equals(lhs, rhs);
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public static bool operator!=(ServerDynamicInfo lhs, ServerDynamicInfo rhs)
    {
        return !Equals(lhs, rhs);
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public void ice_writeMembers(Ice.OutputStream ostr)
    {
        ostr.writeString(id);
        ostr.writeEnum((int)state, 6);
        ostr.writeInt(pid);
        ostr.writeBool(enabled);
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public void ice_readMembers(Ice.InputStream istr)
    {
        id = istr.readString();
        state = (IceGrid.ServerState)istr.readEnum(6);
        pid = istr.readInt();
        enabled = istr.readBool();
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public static void ice_write(Ice.OutputStream ostr, ServerDynamicInfo v)
    {
        if(v == null)
        {
            _nullMarshalValue.ice_writeMembers(ostr);
        }
        else
        {
            v.ice_writeMembers(ostr);
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public static ServerDynamicInfo ice_read(Ice.InputStream istr)
    {
        ServerDynamicInfo v = new ServerDynamicInfo();
        v.ice_readMembers(istr);
        return v;
    }

    private static readonly ServerDynamicInfo _nullMarshalValue = new ServerDynamicInfo();
}

[System.Serializable]
public class AdapterDynamicInfo : System.ICloneable
{
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public string id;

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public Ice.ObjectPrx proxy;

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public AdapterDynamicInfo()
    {
        id = "";
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public AdapterDynamicInfo(string id, Ice.ObjectPrx proxy)
    {
        this.id = id;
        this.proxy = proxy;
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public object Clone()
    {
        return MemberwiseClone();
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override int GetHashCode() 
    {
        int h_ = 5381;
        IceInternal.HashUtil.hashAdd(ref h_, "::IceGrid::AdapterDynamicInfo");
        IceInternal.HashUtil.hashAdd(ref h_, id);
        IceInternal.HashUtil.hashAdd(ref h_, proxy);
        return h_;
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override bool Equals(object other)
    {
        if(ReferenceEquals(this, other))
        {
            return true;
        }
        if(other == null)
        {
            return false;
        }
        if(GetType() != other.GetType())
        {
            return false;
        }
        AdapterDynamicInfo o = (AdapterDynamicInfo)other;
        if(id == null)
        {
            if(o.id != null)
            {
                return false;
            }
        }
        else if(!id.Equals(o.id))
        {
            return false;
        }
        if(proxy == null)
        {
            if(o.proxy != null)
            {
                return false;
            }
        }
        else if(!proxy.Equals(o.proxy))
        {
            return false;
        }
        return true;
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public static bool operator==(AdapterDynamicInfo lhs, AdapterDynamicInfo rhs)
    {
        return Equals(lhs, rhs);
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public static bool operator!=(AdapterDynamicInfo lhs, AdapterDynamicInfo rhs)
    {
        return !Equals(lhs, rhs);
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public void ice_writeMembers(Ice.OutputStream ostr)
    {
        ostr.writeString(id);
        ostr.writeProxy(proxy);
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public void ice_readMembers(Ice.InputStream istr)
    {
        id = istr.readString();
        proxy = istr.readProxy();
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public static void ice_write(Ice.OutputStream ostr, AdapterDynamicInfo v)
    {
        if(v == null)
        {
            _nullMarshalValue.ice_writeMembers(ostr);
        }
        else
        {
            v.ice_writeMembers(ostr);
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public static AdapterDynamicInfo ice_read(Ice.InputStream istr)
    {
        AdapterDynamicInfo v = new AdapterDynamicInfo();
        v.ice_readMembers(istr);
        return v;
    }

    private static readonly AdapterDynamicInfo _nullMarshalValue = new AdapterDynamicInfo();
}

[System.Serializable]
public class NodeDynamicInfo : System.ICloneable
{
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public NodeInfo info;

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public ServerDynamicInfo[] servers;

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public AdapterDynamicInfo[] adapters;

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public NodeDynamicInfo()
    {
        info = new IceGrid.NodeInfo();
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public NodeDynamicInfo(IceGrid.NodeInfo info, ServerDynamicInfo[] servers, AdapterDynamicInfo[] adapters)
    {
        this.info = info;
        this.servers = servers;
        this.adapters = adapters;
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public object Clone()
    {
        return MemberwiseClone();
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override int GetHashCode() 
    {
        int h_ = 5381;
        IceInternal.HashUtil.hashAdd(ref h_, "::IceGrid::NodeDynamicInfo");
        IceInternal.HashUtil.hashAdd(ref h_, info);
        IceInternal.HashUtil.hashAdd(ref h_, servers);
        IceInternal.HashUtil.hashAdd(ref h_, adapters);
        return h_;
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override bool Equals(object other)
    {
        if(ReferenceEquals(this, other))
        {
            return true;
        }
        if(other == null)
        {
            return false;
        }
        if(GetType() != other.GetType())
        {
            return false;
        }
        NodeDynamicInfo o = (NodeDynamicInfo)other;
        if(info == null)
        {
            if(o.info != null)
            {
                return false;
            }
        }
        else if(!info.Equals(o.info))
        {
            return false;
        }
        if(servers == null)
        {
            if(o.servers != null)
            {
                return false;
            }
        }
        else if(!IceUtilInternal.Arrays.Equals(servers, o.servers))
        {
            return false;
        }
        if(adapters == null)
        {
            if(o.adapters != null)
            {
                return false;
            }
        }
        else if(!IceUtilInternal.Arrays.Equals(adapters, o.adapters))
        {
            return false;
        }
        return true;
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public static bool operator==(NodeDynamicInfo lhs, NodeDynamicInfo rhs)
    {
        return Equals(lhs, rhs);
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public static bool operator!=(NodeDynamicInfo lhs, NodeDynamicInfo rhs)
    {
        return !Equals(lhs, rhs);
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public void ice_writeMembers(Ice.OutputStream ostr)
    {
        IceGrid.NodeInfo.ice_write(ostr, info);
        IceGrid.ServerDynamicInfoSeqHelper.write(ostr, servers);
        IceGrid.AdapterDynamicInfoSeqHelper.write(ostr, adapters);
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public void ice_readMembers(Ice.InputStream istr)
    {
        info = IceGrid.NodeInfo.ice_read(istr);
        servers = IceGrid.ServerDynamicInfoSeqHelper.read(istr);
        adapters = IceGrid.AdapterDynamicInfoSeqHelper.read(istr);
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public static void ice_write(Ice.OutputStream ostr, NodeDynamicInfo v)
    {
        if(v == null)
        {
            _nullMarshalValue.ice_writeMembers(ostr);
        }
        else
        {
            v.ice_writeMembers(ostr);
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public static NodeDynamicInfo ice_read(Ice.InputStream istr)
    {
        NodeDynamicInfo v = new NodeDynamicInfo();
        v.ice_readMembers(istr);
        return v;
    }

    private static readonly NodeDynamicInfo _nullMarshalValue = new NodeDynamicInfo();
}

public struct FileIterator_ReadResult
{
    public bool returnValue;
    public string[] lines;

    public FileIterator_ReadResult(bool returnValue, string[] lines)
    {
        this.returnValue = returnValue;
        this.lines = lines;
    }
}

[System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
public sealed class StringObjectProxyDictHelper
{
    public static void write(Ice.OutputStream ostr, System.Collections.Generic.Dictionary<string, Ice.ObjectPrx> v)
    {
        if(v == null)
        {
            ostr.writeSize(0);
        }
        else
        {
            ostr.writeSize(v.Count);
            foreach(System.Collections.Generic.KeyValuePair<string, Ice.ObjectPrx> e in v)
            {
                ostr.writeString(e.Key);
                ostr.writeProxy(e.Value);
            }
        }
    }

    public static System.Collections.Generic.Dictionary<string, Ice.ObjectPrx> read(Ice.InputStream istr)
    {
        int sz = istr.readSize();
        System.Collections.Generic.Dictionary<string, Ice.ObjectPrx> r = new System.Collections.Generic.Dictionary<string, Ice.ObjectPrx>();
        for(int i = 0; i < sz; ++i)
        {
            string k = istr.readString();
            Ice.ObjectPrx v = istr.readProxy();
            r[k] = v;
        }
        return r;
    }
}

[System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
public sealed class ObjectInfoSeqHelper
{
    public static void write(Ice.OutputStream ostr, IceGrid.ObjectInfo[] v)
    {
        if(v == null)
        {
            ostr.writeSize(0);
        }
        else
        {
            ostr.writeSize(v.Length);
            for(int i0 = 0; i0 < v.Length; i0++)
            {
                if(v[i0] == null)
                {
                    new ObjectInfo().ice_writeMembers(ostr);
                }
                else
                {
                    v[i0].ice_writeMembers(ostr);
                }
            }
        }
    }

    public static IceGrid.ObjectInfo[] read(Ice.InputStream istr)
    {
        IceGrid.ObjectInfo[] v;
        int sz0 = istr.readAndCheckSeqSize(3);
        v = new IceGrid.ObjectInfo[sz0];
        for(int i0 = 0; i0 < sz0; i0++)
        {
            v[i0] = new IceGrid.ObjectInfo();
            v[i0].ice_readMembers(istr);
        }
        return v;
    }
}

[System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
public sealed class AdapterInfoSeqHelper
{
    public static void write(Ice.OutputStream ostr, IceGrid.AdapterInfo[] v)
    {
        if(v == null)
        {
            ostr.writeSize(0);
        }
        else
        {
            ostr.writeSize(v.Length);
            for(int i0 = 0; i0 < v.Length; i0++)
            {
                if(v[i0] == null)
                {
                    new AdapterInfo().ice_writeMembers(ostr);
                }
                else
                {
                    v[i0].ice_writeMembers(ostr);
                }
            }
        }
    }

    public static IceGrid.AdapterInfo[] read(Ice.InputStream istr)
    {
        IceGrid.AdapterInfo[] v;
        int sz0 = istr.readAndCheckSeqSize(4);
        v = new IceGrid.AdapterInfo[sz0];
        for(int i0 = 0; i0 < sz0; i0++)
        {
            v[i0] = new IceGrid.AdapterInfo();
            v[i0].ice_readMembers(istr);
        }
        return v;
    }
}

[System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
public sealed class RegistryInfoSeqHelper
{
    public static void write(Ice.OutputStream ostr, IceGrid.RegistryInfo[] v)
    {
        if(v == null)
        {
            ostr.writeSize(0);
        }
        else
        {
            ostr.writeSize(v.Length);
            for(int i0 = 0; i0 < v.Length; i0++)
            {
                if(v[i0] == null)
                {
                    new RegistryInfo().ice_writeMembers(ostr);
                }
                else
                {
                    v[i0].ice_writeMembers(ostr);
                }
            }
        }
    }

    public static IceGrid.RegistryInfo[] read(Ice.InputStream istr)
    {
        IceGrid.RegistryInfo[] v;
        int sz0 = istr.readAndCheckSeqSize(2);
        v = new IceGrid.RegistryInfo[sz0];
        for(int i0 = 0; i0 < sz0; i0++)
        {
            v[i0] = new IceGrid.RegistryInfo();
            v[i0].ice_readMembers(istr);
        }
        return v;
    }
}

[System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
public sealed class ApplicationInfoSeqHelper
{
    public static void write(Ice.OutputStream ostr, IceGrid.ApplicationInfo[] v)
    {
        if(v == null)
        {
            ostr.writeSize(0);
        }
        else
        {
            ostr.writeSize(v.Length);
            for(int i0 = 0; i0 < v.Length; i0++)
            {
                if(v[i0] == null)
                {
                    new ApplicationInfo().ice_writeMembers(ostr);
                }
                else
                {
                    v[i0].ice_writeMembers(ostr);
                }
            }
        }
    }

    public static IceGrid.ApplicationInfo[] read(Ice.InputStream istr)
    {
        IceGrid.ApplicationInfo[] v;
        int sz0 = istr.readAndCheckSeqSize(33);
        v = new IceGrid.ApplicationInfo[sz0];
        for(int i0 = 0; i0 < sz0; i0++)
        {
            v[i0] = new IceGrid.ApplicationInfo();
            v[i0].ice_readMembers(istr);
        }
        return v;
    }
}

}
