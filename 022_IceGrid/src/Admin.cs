namespace IceGrid
{

using System;
using System.Runtime.Serialization;

[System.Serializable]
#if !SILVERLIGHT
[global::System.Runtime.InteropServices.ComVisible(false)]
#endif
public class NodeNotExistException : Ice.UserException
{
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public string name;
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    private void _initDM()
    {
        this.name = "";
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public NodeNotExistException()
    {
        _initDM();
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public NodeNotExistException(System.Exception ex)
        : base(ex)
    {
        _initDM();
    }
    

    #if !SILVERLIGHT
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public NodeNotExistException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
        name = info.GetString("name");
    }
    #endif
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    private void _initDM(string name)
    {
        this.name = name;
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public NodeNotExistException(string name)
    {
        _initDM(name);
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public NodeNotExistException(string name, System.Exception ex)
        : base(ex)
    {
        _initDM(name);
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override string ice_id()
    {
        return "::IceGrid::NodeNotExistException";
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override int GetHashCode()
    {
        int h_ = 5381;
        IceInternal.HashUtil.hashAdd(ref h_, "::IceGrid::NodeNotExistException");
        IceInternal.HashUtil.hashAdd(ref h_, name);
        return h_;
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override bool Equals(object other)
    {
        if(other == null)
        {
            return false;
        }
        if(Object.ReferenceEquals(this, other))
        {
            return true;
        }
        NodeNotExistException o = other as NodeNotExistException;
        if(o == null)
        {
            return false;
        }
        if(name == null)
        {
            if(o.name != null)
            {
                return false;
            }
        }
        else
        {
            if(!name.Equals(o.name))
            {
                return false;
            }
        }
        return true;
    }

    #if !SILVERLIGHT
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("name", name == null ? "" : name);
        base.GetObjectData(info, context);
    }
    #endif
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public static bool operator ==(NodeNotExistException lhs, NodeNotExistException rhs)
    {
        return Object.Equals(lhs, rhs);
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public static bool operator !=(NodeNotExistException lhs, NodeNotExistException rhs)
    {
        return !Object.Equals(lhs, rhs);
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    protected override void iceWriteImpl(Ice.OutputStream ostr_)
    {
        ostr_.startSlice("::IceGrid::NodeNotExistException", -1, true);
        ostr_.writeString(name);
        ostr_.endSlice();
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    protected override void iceReadImpl(Ice.InputStream istr_)
    {
        istr_.startSlice();
        name = istr_.readString();
        istr_.endSlice();
    }
}

[System.Serializable]
#if !SILVERLIGHT
[global::System.Runtime.InteropServices.ComVisible(false)]
#endif
public class RegistryNotExistException : Ice.UserException
{
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public string name;
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    private void _initDM()
    {
        this.name = "";
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public RegistryNotExistException()
    {
        _initDM();
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public RegistryNotExistException(System.Exception ex)
        : base(ex)
    {
        _initDM();
    }
    

    #if !SILVERLIGHT
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public RegistryNotExistException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
        name = info.GetString("name");
    }
    #endif
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    private void _initDM(string name)
    {
        this.name = name;
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public RegistryNotExistException(string name)
    {
        _initDM(name);
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public RegistryNotExistException(string name, System.Exception ex)
        : base(ex)
    {
        _initDM(name);
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override string ice_id()
    {
        return "::IceGrid::RegistryNotExistException";
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override int GetHashCode()
    {
        int h_ = 5381;
        IceInternal.HashUtil.hashAdd(ref h_, "::IceGrid::RegistryNotExistException");
        IceInternal.HashUtil.hashAdd(ref h_, name);
        return h_;
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override bool Equals(object other)
    {
        if(other == null)
        {
            return false;
        }
        if(Object.ReferenceEquals(this, other))
        {
            return true;
        }
        RegistryNotExistException o = other as RegistryNotExistException;
        if(o == null)
        {
            return false;
        }
        if(name == null)
        {
            if(o.name != null)
            {
                return false;
            }
        }
        else
        {
            if(!name.Equals(o.name))
            {
                return false;
            }
        }
        return true;
    }

    #if !SILVERLIGHT
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("name", name == null ? "" : name);
        base.GetObjectData(info, context);
    }
    #endif
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public static bool operator ==(RegistryNotExistException lhs, RegistryNotExistException rhs)
    {
        return Object.Equals(lhs, rhs);
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public static bool operator !=(RegistryNotExistException lhs, RegistryNotExistException rhs)
    {
        return !Object.Equals(lhs, rhs);
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    protected override void iceWriteImpl(Ice.OutputStream ostr_)
    {
        ostr_.startSlice("::IceGrid::RegistryNotExistException", -1, true);
        ostr_.writeString(name);
        ostr_.endSlice();
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    protected override void iceReadImpl(Ice.InputStream istr_)
    {
        istr_.startSlice();
        name = istr_.readString();
        istr_.endSlice();
    }
}

[System.Serializable]
#if !SILVERLIGHT
[global::System.Runtime.InteropServices.ComVisible(false)]
#endif
public class DeploymentException : Ice.UserException
{
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public string reason;
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    private void _initDM()
    {
        this.reason = "";
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public DeploymentException()
    {
        _initDM();
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public DeploymentException(System.Exception ex)
        : base(ex)
    {
        _initDM();
    }
    

    #if !SILVERLIGHT
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public DeploymentException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
        reason = info.GetString("reason");
    }
    #endif
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    private void _initDM(string reason)
    {
        this.reason = reason;
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public DeploymentException(string reason)
    {
        _initDM(reason);
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public DeploymentException(string reason, System.Exception ex)
        : base(ex)
    {
        _initDM(reason);
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override string ice_id()
    {
        return "::IceGrid::DeploymentException";
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override int GetHashCode()
    {
        int h_ = 5381;
        IceInternal.HashUtil.hashAdd(ref h_, "::IceGrid::DeploymentException");
        IceInternal.HashUtil.hashAdd(ref h_, reason);
        return h_;
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override bool Equals(object other)
    {
        if(other == null)
        {
            return false;
        }
        if(Object.ReferenceEquals(this, other))
        {
            return true;
        }
        DeploymentException o = other as DeploymentException;
        if(o == null)
        {
            return false;
        }
        if(reason == null)
        {
            if(o.reason != null)
            {
                return false;
            }
        }
        else
        {
            if(!reason.Equals(o.reason))
            {
                return false;
            }
        }
        return true;
    }

    #if !SILVERLIGHT
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("reason", reason == null ? "" : reason);
        base.GetObjectData(info, context);
    }
    #endif
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public static bool operator ==(DeploymentException lhs, DeploymentException rhs)
    {
        return Object.Equals(lhs, rhs);
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public static bool operator !=(DeploymentException lhs, DeploymentException rhs)
    {
        return !Object.Equals(lhs, rhs);
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    protected override void iceWriteImpl(Ice.OutputStream ostr_)
    {
        ostr_.startSlice("::IceGrid::DeploymentException", -1, true);
        ostr_.writeString(reason);
        ostr_.endSlice();
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    protected override void iceReadImpl(Ice.InputStream istr_)
    {
        istr_.startSlice();
        reason = istr_.readString();
        istr_.endSlice();
    }
}

[System.Serializable]
#if !SILVERLIGHT
[global::System.Runtime.InteropServices.ComVisible(false)]
#endif
public class NodeUnreachableException : Ice.UserException
{
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public string name;
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public string reason;
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    private void _initDM()
    {
        this.name = "";
        this.reason = "";
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public NodeUnreachableException()
    {
        _initDM();
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public NodeUnreachableException(System.Exception ex)
        : base(ex)
    {
        _initDM();
    }
    

    #if !SILVERLIGHT
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public NodeUnreachableException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
        name = info.GetString("name");
        reason = info.GetString("reason");
    }
    #endif
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    private void _initDM(string name, string reason)
    {
        this.name = name;
        this.reason = reason;
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public NodeUnreachableException(string name, string reason)
    {
        _initDM(name, reason);
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public NodeUnreachableException(string name, string reason, System.Exception ex)
        : base(ex)
    {
        _initDM(name, reason);
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override string ice_id()
    {
        return "::IceGrid::NodeUnreachableException";
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override int GetHashCode()
    {
        int h_ = 5381;
        IceInternal.HashUtil.hashAdd(ref h_, "::IceGrid::NodeUnreachableException");
        IceInternal.HashUtil.hashAdd(ref h_, name);
        IceInternal.HashUtil.hashAdd(ref h_, reason);
        return h_;
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override bool Equals(object other)
    {
        if(other == null)
        {
            return false;
        }
        if(Object.ReferenceEquals(this, other))
        {
            return true;
        }
        NodeUnreachableException o = other as NodeUnreachableException;
        if(o == null)
        {
            return false;
        }
        if(name == null)
        {
            if(o.name != null)
            {
                return false;
            }
        }
        else
        {
            if(!name.Equals(o.name))
            {
                return false;
            }
        }
        if(reason == null)
        {
            if(o.reason != null)
            {
                return false;
            }
        }
        else
        {
            if(!reason.Equals(o.reason))
            {
                return false;
            }
        }
        return true;
    }

    #if !SILVERLIGHT
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("name", name == null ? "" : name);
        info.AddValue("reason", reason == null ? "" : reason);
        base.GetObjectData(info, context);
    }
    #endif
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public static bool operator ==(NodeUnreachableException lhs, NodeUnreachableException rhs)
    {
        return Object.Equals(lhs, rhs);
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public static bool operator !=(NodeUnreachableException lhs, NodeUnreachableException rhs)
    {
        return !Object.Equals(lhs, rhs);
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    protected override void iceWriteImpl(Ice.OutputStream ostr_)
    {
        ostr_.startSlice("::IceGrid::NodeUnreachableException", -1, true);
        ostr_.writeString(name);
        ostr_.writeString(reason);
        ostr_.endSlice();
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    protected override void iceReadImpl(Ice.InputStream istr_)
    {
        istr_.startSlice();
        name = istr_.readString();
        reason = istr_.readString();
        istr_.endSlice();
    }
}

[System.Serializable]
#if !SILVERLIGHT
[global::System.Runtime.InteropServices.ComVisible(false)]
#endif
public class ServerUnreachableException : Ice.UserException
{
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public string name;
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public string reason;
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    private void _initDM()
    {
        this.name = "";
        this.reason = "";
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public ServerUnreachableException()
    {
        _initDM();
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public ServerUnreachableException(System.Exception ex)
        : base(ex)
    {
        _initDM();
    }
    

    #if !SILVERLIGHT
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public ServerUnreachableException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
        name = info.GetString("name");
        reason = info.GetString("reason");
    }
    #endif
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    private void _initDM(string name, string reason)
    {
        this.name = name;
        this.reason = reason;
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public ServerUnreachableException(string name, string reason)
    {
        _initDM(name, reason);
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public ServerUnreachableException(string name, string reason, System.Exception ex)
        : base(ex)
    {
        _initDM(name, reason);
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override string ice_id()
    {
        return "::IceGrid::ServerUnreachableException";
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override int GetHashCode()
    {
        int h_ = 5381;
        IceInternal.HashUtil.hashAdd(ref h_, "::IceGrid::ServerUnreachableException");
        IceInternal.HashUtil.hashAdd(ref h_, name);
        IceInternal.HashUtil.hashAdd(ref h_, reason);
        return h_;
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override bool Equals(object other)
    {
        if(other == null)
        {
            return false;
        }
        if(Object.ReferenceEquals(this, other))
        {
            return true;
        }
        ServerUnreachableException o = other as ServerUnreachableException;
        if(o == null)
        {
            return false;
        }
        if(name == null)
        {
            if(o.name != null)
            {
                return false;
            }
        }
        else
        {
            if(!name.Equals(o.name))
            {
                return false;
            }
        }
        if(reason == null)
        {
            if(o.reason != null)
            {
                return false;
            }
        }
        else
        {
            if(!reason.Equals(o.reason))
            {
                return false;
            }
        }
        return true;
    }

    #if !SILVERLIGHT
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("name", name == null ? "" : name);
        info.AddValue("reason", reason == null ? "" : reason);
        base.GetObjectData(info, context);
    }
    #endif
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public static bool operator ==(ServerUnreachableException lhs, ServerUnreachableException rhs)
    {
        return Object.Equals(lhs, rhs);
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public static bool operator !=(ServerUnreachableException lhs, ServerUnreachableException rhs)
    {
        return !Object.Equals(lhs, rhs);
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    protected override void iceWriteImpl(Ice.OutputStream ostr_)
    {
        ostr_.startSlice("::IceGrid::ServerUnreachableException", -1, true);
        ostr_.writeString(name);
        ostr_.writeString(reason);
        ostr_.endSlice();
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    protected override void iceReadImpl(Ice.InputStream istr_)
    {
        istr_.startSlice();
        name = istr_.readString();
        reason = istr_.readString();
        istr_.endSlice();
    }
}

[System.Serializable]
#if !SILVERLIGHT
[global::System.Runtime.InteropServices.ComVisible(false)]
#endif
public class RegistryUnreachableException : Ice.UserException
{
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public string name;
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public string reason;
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    private void _initDM()
    {
        this.name = "";
        this.reason = "";
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public RegistryUnreachableException()
    {
        _initDM();
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public RegistryUnreachableException(System.Exception ex)
        : base(ex)
    {
        _initDM();
    }
    

    #if !SILVERLIGHT
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public RegistryUnreachableException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
        name = info.GetString("name");
        reason = info.GetString("reason");
    }
    #endif
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    private void _initDM(string name, string reason)
    {
        this.name = name;
        this.reason = reason;
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public RegistryUnreachableException(string name, string reason)
    {
        _initDM(name, reason);
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public RegistryUnreachableException(string name, string reason, System.Exception ex)
        : base(ex)
    {
        _initDM(name, reason);
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override string ice_id()
    {
        return "::IceGrid::RegistryUnreachableException";
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override int GetHashCode()
    {
        int h_ = 5381;
        IceInternal.HashUtil.hashAdd(ref h_, "::IceGrid::RegistryUnreachableException");
        IceInternal.HashUtil.hashAdd(ref h_, name);
        IceInternal.HashUtil.hashAdd(ref h_, reason);
        return h_;
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override bool Equals(object other)
    {
        if(other == null)
        {
            return false;
        }
        if(Object.ReferenceEquals(this, other))
        {
            return true;
        }
        RegistryUnreachableException o = other as RegistryUnreachableException;
        if(o == null)
        {
            return false;
        }
        if(name == null)
        {
            if(o.name != null)
            {
                return false;
            }
        }
        else
        {
            if(!name.Equals(o.name))
            {
                return false;
            }
        }
        if(reason == null)
        {
            if(o.reason != null)
            {
                return false;
            }
        }
        else
        {
            if(!reason.Equals(o.reason))
            {
                return false;
            }
        }
        return true;
    }

    #if !SILVERLIGHT
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("name", name == null ? "" : name);
        info.AddValue("reason", reason == null ? "" : reason);
        base.GetObjectData(info, context);
    }
    #endif
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public static bool operator ==(RegistryUnreachableException lhs, RegistryUnreachableException rhs)
    {
        return Object.Equals(lhs, rhs);
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public static bool operator !=(RegistryUnreachableException lhs, RegistryUnreachableException rhs)
    {
        return !Object.Equals(lhs, rhs);
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    protected override void iceWriteImpl(Ice.OutputStream ostr_)
    {
        ostr_.startSlice("::IceGrid::RegistryUnreachableException", -1, true);
        ostr_.writeString(name);
        ostr_.writeString(reason);
        ostr_.endSlice();
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    protected override void iceReadImpl(Ice.InputStream istr_)
    {
        istr_.startSlice();
        name = istr_.readString();
        reason = istr_.readString();
        istr_.endSlice();
    }
}

[System.Serializable]
#if !SILVERLIGHT
[global::System.Runtime.InteropServices.ComVisible(false)]
#endif
public class BadSignalException : Ice.UserException
{
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public string reason;
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    private void _initDM()
    {
        this.reason = "";
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public BadSignalException()
    {
        _initDM();
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public BadSignalException(System.Exception ex)
        : base(ex)
    {
        _initDM();
    }
    

    #if !SILVERLIGHT
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public BadSignalException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
        reason = info.GetString("reason");
    }
    #endif
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    private void _initDM(string reason)
    {
        this.reason = reason;
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public BadSignalException(string reason)
    {
        _initDM(reason);
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public BadSignalException(string reason, System.Exception ex)
        : base(ex)
    {
        _initDM(reason);
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override string ice_id()
    {
        return "::IceGrid::BadSignalException";
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override int GetHashCode()
    {
        int h_ = 5381;
        IceInternal.HashUtil.hashAdd(ref h_, "::IceGrid::BadSignalException");
        IceInternal.HashUtil.hashAdd(ref h_, reason);
        return h_;
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override bool Equals(object other)
    {
        if(other == null)
        {
            return false;
        }
        if(Object.ReferenceEquals(this, other))
        {
            return true;
        }
        BadSignalException o = other as BadSignalException;
        if(o == null)
        {
            return false;
        }
        if(reason == null)
        {
            if(o.reason != null)
            {
                return false;
            }
        }
        else
        {
            if(!reason.Equals(o.reason))
            {
                return false;
            }
        }
        return true;
    }

    #if !SILVERLIGHT
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("reason", reason == null ? "" : reason);
        base.GetObjectData(info, context);
    }
    #endif
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public static bool operator ==(BadSignalException lhs, BadSignalException rhs)
    {
        return Object.Equals(lhs, rhs);
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public static bool operator !=(BadSignalException lhs, BadSignalException rhs)
    {
        return !Object.Equals(lhs, rhs);
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    protected override void iceWriteImpl(Ice.OutputStream ostr_)
    {
        ostr_.startSlice("::IceGrid::BadSignalException", -1, true);
        ostr_.writeString(reason);
        ostr_.endSlice();
    }
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    protected override void iceReadImpl(Ice.InputStream istr_)
    {
        istr_.startSlice();
        reason = istr_.readString();
        istr_.endSlice();
    }
}

}
