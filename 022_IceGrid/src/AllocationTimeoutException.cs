namespace IceGrid
{

    [System.Serializable]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class AllocationTimeoutException : AllocationException
    {
        
        [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
        public AllocationTimeoutException() {}
        
        [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
        public AllocationTimeoutException(System.Exception ex) : base(ex)
        {
        }
        
        [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
        public AllocationTimeoutException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) :
            base(info, context)
        {
        }

        [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
        public AllocationTimeoutException(string reason) : base(reason)
        {
        }
        
        [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
        public AllocationTimeoutException(string reason, System.Exception ex) : base(reason, ex)
        {
        }
        
        [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
        public override string ice_id()
        {
            return "::IceGrid::AllocationTimeoutException";
        }
        
        [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
        public override int GetHashCode()
        {
            int h_ = base.GetHashCode();
            IceInternal.HashUtil.hashAdd(ref h_, "::IceGrid::AllocationTimeoutException");
            return h_;
        }

        [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
        public override bool Equals(object other_)
        {
            if(other_ == null)
            {
                return false;
            }
            if(ReferenceEquals(this, other_))
            {
                return true;
            }
            if(!(other_ is AllocationTimeoutException))
            {
                return false;
            }
            if(!base.Equals(other_))
            {
                return false;
            }
            return true;
        }

        [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
        public static bool operator==(AllocationTimeoutException lhs, AllocationTimeoutException rhs)
        {
            return object.Equals(lhs, rhs);
        }

        [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
        public static bool operator!=(AllocationTimeoutException lhs, AllocationTimeoutException rhs)
        {
            return !object.Equals(lhs, rhs);
        }
        
        [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
        protected override void iceWriteImpl(Ice.OutputStream ostr_)
        {
            ostr_.startSlice("::IceGrid::AllocationTimeoutException", -1, false);
            ostr_.endSlice();
            base.iceWriteImpl(ostr_);
        }

        [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
        protected override void iceReadImpl(Ice.InputStream istr_)
        {
            istr_.startSlice();
            istr_.endSlice();
            base.iceReadImpl(istr_);
        }
    }
}
