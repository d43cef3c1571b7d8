/*
 * Acts as the server-side skeleton of the Sandbox Ice interface. Through it a peer creates and
 * destroys objects, prepares property groups, pushes tag values and commands, sends shutdown, kill
 * and health-check calls, and hands over a SandboxCallback proxy. The Ice runtime passes each
 * request to iceDispatch, which looks the operation name up in the sorted _all table and jumps to
 * the matching static iceD_ method. That method checks the call mode, reads parameters in declared
 * order, calls the abstract operation a subclass implements and marshals any result. _ids answers
 * identity queries.
 */
#pragma warning disable 1591


namespace MireRio
{

#pragma warning disable CA1001, CA1030, CA1031, CA1054, CA1062, CA1810, CA2000, CS1591
    using IceInternal;

    /// <summary>
    /// Derives from Ice.ObjectImpl, which provides the iceD_ice_* helpers used for the built-in
    /// operations in iceDispatch.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
    public abstract class SandboxDisp_ : Ice.ObjectImpl, Sandbox
    {
        #region Slice operations

        /// <summary>
        /// Shutdown, Kill and HealthCheck take no arguments and return nothing. Their dispatchers
        /// still consume an empty parameter block and send an empty reply.
        /// </summary>
        public abstract void Shutdown(Ice.Current current = null);

        public abstract void Kill(Ice.Current current = null);

        public abstract void HealthCheck(Ice.Current current = null);

        /// <summary>
        /// Takes eight scalars followed by four sequences, in this order. The long result is sent
        /// back with writeLong.
        /// </summary>
        public abstract long CreateObject(string opcObjectName, long opcObjectHandle, long opcObjectType, long opcObjectSubType, 
                                          long opcObjectNumber, long smObjectHandle, long sbParentHandle, long opcObjectNode, 
                                          long[] propIDs, Variant[] propValues, double[] propTimestamps, long[] propQualities, 
                                          Ice.Current current = null);

        /// <summary>
        /// The bool result is the whole reply.
        /// </summary>
        public abstract bool DestroyObject(long sbObjectHandle, Ice.Current current = null);

        /// <summary>
        /// Takes only a long and a long array, so its dispatcher has no pending-values step.
        /// </summary>
        public abstract bool PrepareGroup(long sbObjectHandle, long[] propIDs, Ice.Current current = null);

        /// <summary>
        /// Five sequences, with the target handles last. The dispatcher does not check that their
        /// lengths agree.
        /// </summary>
        public abstract bool SetTagData(long[] ids, Variant[] values, double[] timestamps, short[] qualities, 
                                        long[] sbObjectsHandles, Ice.Current current = null);

        /// <summary>
        /// The ObjectCommandResult value returned here is written as an enum in the reply.
        /// </summary>
        public abstract ObjectCommandResult PushCommand(long type, long ID, long sbObjectHandle, long period, 
                                                        long[] argTypes, Variant[] argValues, Ice.Current current = null);

        /// <summary>
        /// The proxy addresses a SandboxCallback object, whose server side is SandboxCallbackDisp_.
        /// It lets the implementation invoke callback operations on the peer.
        /// </summary>
        public abstract void InitiateCallback(SandboxCallbackPrx proxy, Ice.Current current = null);

        #endregion

        #region Ice_invocation members

        /// <summary>
        /// Correct only while _ids stays in ordinal order, as with "::Ice::Object" before
        /// "::MireRio::Sandbox".
        /// </summary>
        public override bool ice_isA(string s, Ice.Current current = null)
        {
            return System.Array.BinarySearch(_ids, s, IceUtilInternal.StringUtil.OrdinalStringComparer) >= 0;
        }

        public override string[] ice_ids(Ice.Current current = null)
        {
            return _ids;
        }

        /// <summary>
        /// Index 1 holds this interface's id.
        /// </summary>
        public override string ice_id(Ice.Current current = null)
        {
            return _ids[1];
        }

        /// <summary>
        /// Hides the base class's static id so the Sandbox id is returned.
        /// </summary>
        public static new string ice_staticId()
        {
            return _ids[1];
        }

        #endregion

        #region Operation dispatch

        public static System.Threading.Tasks.Task<Ice.OutputStream> iceD_Shutdown(Sandbox obj, Incoming inS, Ice.Current current)
        {
            // Rejects a request whose mode does not match the Normal mode of the operation.
            iceCheckMode(Ice.OperationMode.Normal, current.mode);
            // Consumes the empty parameter block before the call, as Kill and HealthCheck do too.
            inS.readEmptyParams();
            ((SandboxOperations_)obj).Shutdown(current);
            return inS.setResult(inS.writeEmptyParams());
        }

        public static System.Threading.Tasks.Task<Ice.OutputStream> iceD_Kill(Sandbox obj, Incoming inS, Ice.Current current)
        {
            iceCheckMode(Ice.OperationMode.Normal, current.mode);
            inS.readEmptyParams();
            ((SandboxOperations_)obj).Kill(current);
            return inS.setResult(inS.writeEmptyParams());
        }

        public static System.Threading.Tasks.Task<Ice.OutputStream> iceD_HealthCheck(Sandbox obj, Incoming inS, Ice.Current current)
        {
            iceCheckMode(Ice.OperationMode.Normal, current.mode);
            inS.readEmptyParams();
            ((SandboxOperations_)obj).HealthCheck(current);
            return inS.setResult(inS.writeEmptyParams());
        }

        public static System.Threading.Tasks.Task<Ice.OutputStream> iceD_CreateObject(Sandbox obj, Incoming inS, Ice.Current current)
        {
            iceCheckMode(Ice.OperationMode.Normal, current.mode);
            // The long variable name lists every parameter. What matters is that the reads below
            // follow the declared order exactly.
            Ice.InputStream iceP_opcObjectName_opcObjectHandle_opcObjectType_opcObjectSubType_opcObjectNumber_smObjectHandle_sbParentHandle_opcObjectNode_propIDs_propValues_propTimestamps_propQualities_in = inS.startReadParams();
            var iceP_opcObjectName = iceP_opcObjectName_opcObjectHandle_opcObjectType_opcObjectSubType_opcObjectNumber_smObjectHandle_sbParentHandle_opcObjectNode_propIDs_propValues_propTimestamps_propQualities_in.readString();
            var iceP_opcObjectHandle = iceP_opcObjectName_opcObjectHandle_opcObjectType_opcObjectSubType_opcObjectNumber_smObjectHandle_sbParentHandle_opcObjectNode_propIDs_propValues_propTimestamps_propQualities_in.readLong();
            var iceP_opcObjectType = iceP_opcObjectName_opcObjectHandle_opcObjectType_opcObjectSubType_opcObjectNumber_smObjectHandle_sbParentHandle_opcObjectNode_propIDs_propValues_propTimestamps_propQualities_in.readLong();
            var iceP_opcObjectSubType = iceP_opcObjectName_opcObjectHandle_opcObjectType_opcObjectSubType_opcObjectNumber_smObjectHandle_sbParentHandle_opcObjectNode_propIDs_propValues_propTimestamps_propQualities_in.readLong();
            var iceP_opcObjectNumber = iceP_opcObjectName_opcObjectHandle_opcObjectType_opcObjectSubType_opcObjectNumber_smObjectHandle_sbParentHandle_opcObjectNode_propIDs_propValues_propTimestamps_propQualities_in.readLong();
            var iceP_smObjectHandle = iceP_opcObjectName_opcObjectHandle_opcObjectType_opcObjectSubType_opcObjectNumber_smObjectHandle_sbParentHandle_opcObjectNode_propIDs_propValues_propTimestamps_propQualities_in.readLong();
            var iceP_sbParentHandle = iceP_opcObjectName_opcObjectHandle_opcObjectType_opcObjectSubType_opcObjectNumber_smObjectHandle_sbParentHandle_opcObjectNode_propIDs_propValues_propTimestamps_propQualities_in.readLong();
            var iceP_opcObjectNode = iceP_opcObjectName_opcObjectHandle_opcObjectType_opcObjectSubType_opcObjectNumber_smObjectHandle_sbParentHandle_opcObjectNode_propIDs_propValues_propTimestamps_propQualities_in.readLong();
            var iceP_propIDs = LongArrayHelper.read(iceP_opcObjectName_opcObjectHandle_opcObjectType_opcObjectSubType_opcObjectNumber_smObjectHandle_sbParentHandle_opcObjectNode_propIDs_propValues_propTimestamps_propQualities_in);
            var iceP_propValues = VariantArrayHelper.read(iceP_opcObjectName_opcObjectHandle_opcObjectType_opcObjectSubType_opcObjectNumber_smObjectHandle_sbParentHandle_opcObjectNode_propIDs_propValues_propTimestamps_propQualities_in);
            var iceP_propTimestamps = DoubleArrayHelper.read(iceP_opcObjectName_opcObjectHandle_opcObjectType_opcObjectSubType_opcObjectNumber_smObjectHandle_sbParentHandle_opcObjectNode_propIDs_propValues_propTimestamps_propQualities_in);
            var iceP_propQualities = LongArrayHelper.read(iceP_opcObjectName_opcObjectHandle_opcObjectType_opcObjectSubType_opcObjectNumber_smObjectHandle_sbParentHandle_opcObjectNode_propIDs_propValues_propTimestamps_propQualities_in);
            // The Variant sequence calls for readPendingValues before the block is closed, as in
            // SetTagData and PushCommand.
            iceP_opcObjectName_opcObjectHandle_opcObjectType_opcObjectSubType_opcObjectNumber_smObjectHandle_sbParentHandle_opcObjectNode_propIDs_propValues_propTimestamps_propQualities_in.readPendingValues();
            inS.endReadParams();
            // The cast reaches the operations method that receives the request's Current as its
            // last argument.
            var ret = ((SandboxOperations_)obj).CreateObject(iceP_opcObjectName, iceP_opcObjectHandle, iceP_opcObjectType, iceP_opcObjectSubType, iceP_opcObjectNumber, iceP_smObjectHandle, iceP_sbParentHandle, iceP_opcObjectNode, iceP_propIDs, iceP_propValues, iceP_propTimestamps, iceP_propQualities, current);
            Ice.OutputStream ostr = inS.startWriteParams();
            // The new object's handle goes back as a single long.
            ostr.writeLong(ret);
            inS.endWriteParams(ostr);
            return inS.setResult(ostr);
        }

        public static System.Threading.Tasks.Task<Ice.OutputStream> iceD_DestroyObject(Sandbox obj, Incoming inS, Ice.Current current)
        {
            iceCheckMode(Ice.OperationMode.Normal, current.mode);
            Ice.InputStream iceP_sbObjectHandle_in = inS.startReadParams();
            var iceP_sbObjectHandle = iceP_sbObjectHandle_in.readLong();
            inS.endReadParams();
            var ret = ((SandboxOperations_)obj).DestroyObject(iceP_sbObjectHandle, current);
            Ice.OutputStream ostr = inS.startWriteParams();
            ostr.writeBool(ret);
            inS.endWriteParams(ostr);
            return inS.setResult(ostr);
        }

        public static System.Threading.Tasks.Task<Ice.OutputStream> iceD_PrepareGroup(Sandbox obj, Incoming inS, Ice.Current current)
        {
            iceCheckMode(Ice.OperationMode.Normal, current.mode);
            Ice.InputStream iceP_sbObjectHandle_propIDs_in = inS.startReadParams();
            var iceP_sbObjectHandle = iceP_sbObjectHandle_propIDs_in.readLong();
            var iceP_propIDs = LongArrayHelper.read(iceP_sbObjectHandle_propIDs_in);
            inS.endReadParams();
            var ret = ((SandboxOperations_)obj).PrepareGroup(iceP_sbObjectHandle, iceP_propIDs, current);
            Ice.OutputStream ostr = inS.startWriteParams();
            ostr.writeBool(ret);
            inS.endWriteParams(ostr);
            return inS.setResult(ostr);
        }

        public static System.Threading.Tasks.Task<Ice.OutputStream> iceD_SetTagData(Sandbox obj, Incoming inS, Ice.Current current)
        {
            iceCheckMode(Ice.OperationMode.Normal, current.mode);
            Ice.InputStream iceP_ids_values_timestamps_qualities_sbObjectsHandles_in = inS.startReadParams();
            var iceP_ids = LongArrayHelper.read(iceP_ids_values_timestamps_qualities_sbObjectsHandles_in);
            var iceP_values = VariantArrayHelper.read(iceP_ids_values_timestamps_qualities_sbObjectsHandles_in);
            var iceP_timestamps = DoubleArrayHelper.read(iceP_ids_values_timestamps_qualities_sbObjectsHandles_in);
            var iceP_qualities = ShortArrayHelper.read(iceP_ids_values_timestamps_qualities_sbObjectsHandles_in);
            var iceP_sbObjectsHandles = LongArrayHelper.read(iceP_ids_values_timestamps_qualities_sbObjectsHandles_in);
            // Runs after all five sequences are read, because the Variant values are among them.
            iceP_ids_values_timestamps_qualities_sbObjectsHandles_in.readPendingValues();
            inS.endReadParams();
            var ret = ((SandboxOperations_)obj).SetTagData(iceP_ids, iceP_values, iceP_timestamps, iceP_qualities, iceP_sbObjectsHandles, current);
            Ice.OutputStream ostr = inS.startWriteParams();
            ostr.writeBool(ret);
            inS.endWriteParams(ostr);
            return inS.setResult(ostr);
        }

        public static System.Threading.Tasks.Task<Ice.OutputStream> iceD_PushCommand(Sandbox obj, Incoming inS, Ice.Current current)
        {
            iceCheckMode(Ice.OperationMode.Normal, current.mode);
            Ice.InputStream iceP_type_ID_sbObjectHandle_period_argTypes_argValues_in = inS.startReadParams();
            // Four scalar longs, then the argument types and values as two sequences.
            var iceP_type = iceP_type_ID_sbObjectHandle_period_argTypes_argValues_in.readLong();
            var iceP_ID = iceP_type_ID_sbObjectHandle_period_argTypes_argValues_in.readLong();
            var iceP_sbObjectHandle = iceP_type_ID_sbObjectHandle_period_argTypes_argValues_in.readLong();
            var iceP_period = iceP_type_ID_sbObjectHandle_period_argTypes_argValues_in.readLong();
            var iceP_argTypes = LongArrayHelper.read(iceP_type_ID_sbObjectHandle_period_argTypes_argValues_in);
            var iceP_argValues = VariantArrayHelper.read(iceP_type_ID_sbObjectHandle_period_argTypes_argValues_in);
            iceP_type_ID_sbObjectHandle_period_argTypes_argValues_in.readPendingValues();
            inS.endReadParams();
            var ret = ((SandboxOperations_)obj).PushCommand(iceP_type, iceP_ID, iceP_sbObjectHandle, iceP_period, iceP_argTypes, iceP_argValues, current);
            Ice.OutputStream ostr = inS.startWriteParams();
            // The second argument is the largest enumerator value, which the stream uses to choose
            // the encoded size. It must follow ObjectCommandResult if that enum changes.
            ostr.writeEnum((int)ret, 5);
            inS.endWriteParams(ostr);
            return inS.setResult(ostr);
        }

        public static System.Threading.Tasks.Task<Ice.OutputStream> iceD_InitiateCallback(Sandbox obj, Incoming inS, Ice.Current current)
        {
            iceCheckMode(Ice.OperationMode.Normal, current.mode);
            // The proxy is read straight from the stream returned by startReadParams. No
            // readPendingValues call follows.
            var iceP_proxy = SandboxCallbackPrxHelper.read(inS.startReadParams());
            inS.endReadParams();
            ((SandboxOperations_)obj).InitiateCallback(iceP_proxy, current);
            return inS.setResult(inS.writeEmptyParams());
        }

        /// <summary>
        /// Binary search over _all gives the case number, so the table's ordinal order and the case
        /// numbers must match. Example: "InitiateCallback" is at index 3 and reaches
        /// iceD_InitiateCallback. An unknown name gives a negative index and
        /// OperationNotExistException.
        /// </summary>
        public override System.Threading.Tasks.Task<Ice.OutputStream> iceDispatch(Incoming inS, Ice.Current current)
        {
            int pos = System.Array.BinarySearch(_all, current.operation, IceUtilInternal.StringUtil.OrdinalStringComparer);
            if(pos < 0)
            {
                throw new Ice.OperationNotExistException(current.id, current.facet, current.operation);
            }

            switch(pos)
            {
                case 0:
                {
                    return iceD_CreateObject(this, inS, current);
                }
                case 1:
                {
                    return iceD_DestroyObject(this, inS, current);
                }
                case 2:
                {
                    return iceD_HealthCheck(this, inS, current);
                }
                case 3:
                {
                    return iceD_InitiateCallback(this, inS, current);
                }
                case 4:
                {
                    return iceD_Kill(this, inS, current);
                }
                case 5:
                {
                    return iceD_PrepareGroup(this, inS, current);
                }
                case 6:
                {
                    return iceD_PushCommand(this, inS, current);
                }
                case 7:
                {
                    return iceD_SetTagData(this, inS, current);
                }
                case 8:
                {
                    return iceD_Shutdown(this, inS, current);
                }
                // Cases 9 to 12 route the built-in ice_* operations to base-class helpers.
                case 9:
                {
                    return iceD_ice_id(this, inS, current);
                }
                case 10:
                {
                    return iceD_ice_ids(this, inS, current);
                }
                case 11:
                {
                    return iceD_ice_isA(this, inS, current);
                }
                case 12:
                {
                    return iceD_ice_ping(this, inS, current);
                }
            }

            // Reached only for an index that has no case.
            throw new Ice.OperationNotExistException(current.id, current.facet, current.operation);
        }

        #endregion

        #region Static members

        /// <summary>
        /// Kept in ordinal order for ice_isA. Index 1 is returned by ice_id and ice_staticId.
        /// </summary>
        private static readonly string[] _ids =
        {
            "::Ice::Object",
            "::MireRio::Sandbox"
        };

        /// <summary>
        /// PrepareGroup precedes PushCommand, and SetTagData precedes Shutdown, by their second
        /// letters. Inserting a name out of order breaks the binary search and the case mapping.
        /// </summary>
        private static readonly string[] _all =
        {
            "CreateObject",
            "DestroyObject",
            "HealthCheck",
            "InitiateCallback",
            "Kill",
            "PrepareGroup",
            "PushCommand",
            "SetTagData",
            "Shutdown",
            "ice_id",
            "ice_ids",
            "ice_isA",
            "ice_ping"
        };

        #endregion
    }
}
