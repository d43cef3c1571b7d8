#pragma warning disable 1591


namespace MireRio
{

#pragma warning disable CA1001, CA1030, CA1031, CA1054, CA1062, CA1810, CA2000, CS1591
    using IceInternal;

    /// <summary>
    /// ComVisible(false) hides the type from COM. The iceD_ice_* helpers that iceDispatch calls for
    /// the built-in operations come from the Ice.ObjectImpl base.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
    public abstract class SandboxCallbackDisp_ : Ice.ObjectImpl, SandboxCallback
    {
        #region Slice operations

        /// <summary>
        /// The returned bytes for the given object handle are written into the reply by
        /// ByteArrayHelper.
        /// </summary>
        public abstract byte[] OnReadPluginData(long smObjectHandle, Ice.Current current = null);

        /// <summary>
        /// The bool result is the only reply content.
        /// </summary>
        public abstract bool OnSavePluginData(long smObjectHandle, byte[] data, Ice.Current current = null);

        /// <summary>
        /// Seven sequences arrive in this order. The dispatcher passes them on exactly as read and
        /// does not compare their lengths.
        /// </summary>
        public abstract void OnChangeProperty(long[] smObjectHandles, long[] ids, long[] handles, long[] flags, 
                                              Variant[] values, double[] timestamps, short[] qualities, 
                                              Ice.Current current = null);

        /// <summary>
        /// Nine sequences, with the two byte arrays last. As with OnChangeProperty, the lengths are
        /// not checked against each other before the call.
        /// </summary>
        public abstract void OnMeasures(long[] smObjectIds, long[] types, long[] intervalsTypes, double[] values, 
                                        long[] valuesInterpretations, double[] timesBegin, double[] timesEnd, 
                                        byte[] validities, byte[] sources, Ice.Current current = null);

        public abstract void OnEvents(long[] smObjectIds, long[] eventCodes, double[] eventDatas, 
                                      double[] timestamps, Ice.Current current = null);

        public abstract void OnCommandResult(long smObjectId, long commandType, long commandID,
                                             long commandResultType, long commandResult, 
                                             long[] argumentsTypes, Variant[] argumentsValues,
                                             Ice.Current current = null);

        /// <summary>
        /// Unlike the other callbacks, the object handle and event code here are 32-bit ints.
        /// </summary>
        public abstract void OnDiagnosticEvent(string moduleName, int smObjectHandle, int eventCode, string message, 
                                               Ice.Current current = null);

        /// <summary>
        /// The items are decoded by OscillogramListHelper before this is called.
        /// </summary>
        public abstract void OnOscillograms(OscillogramItem[] oscillograms, Ice.Current current = null);

        /// <summary>
        /// The items are decoded by NewDevicesListHelper before this is called.
        /// </summary>
        public abstract void OnNewDevices(NewDeviceData[] devices, Ice.Current current = null);

        #endregion

        #region Ice_invocation members

        /// <summary>
        /// BinarySearch works only because _ids is in ordinal order: "::Ice::Object" sorts before
        /// "::MireRio::SandboxCallback" because 'I' precedes 'M'. Any id not in the table gives a
        /// negative index and false.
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
        /// Index 1 is this interface's own id, and index 0 is the base Ice::Object id.
        /// </summary>
        public override string ice_id(Ice.Current current = null)
        {
            return _ids[1];
        }

        /// <summary>
        /// The new modifier hides the base class's static id, so
        /// SandboxCallbackDisp_.ice_staticId() yields the interface id.
        /// </summary>
        public static new string ice_staticId()
        {
            return _ids[1];
        }

        #endregion

        #region Operation dispatch

        /// <summary>
        /// Every iceD_ method follows the same sequence: check the mode, open the input, read each
        /// parameter in declared order, close, call, then open the output, write the result, close
        /// and pass the stream to setResult. Reading in any other order would misdecode the
        /// request.
        /// </summary>
        public static System.Threading.Tasks.Task<Ice.OutputStream> iceD_OnReadPluginData(SandboxCallback obj, Incoming inS, Ice.Current current)
        {
            // Rejects a request whose mode differs from the Normal mode declared for the
            // operation.
            iceCheckMode(Ice.OperationMode.Normal, current.mode);
            Ice.InputStream iceP_smObjectHandle_in = inS.startReadParams();
            var iceP_smObjectHandle = iceP_smObjectHandle_in.readLong();
            inS.endReadParams();
            // obj is typed as the interface. The cast reaches the operations method that also
            // takes the request's Current.
            var ret = ((SandboxCallbackOperations_)obj).OnReadPluginData(iceP_smObjectHandle, current);
            Ice.OutputStream ostr = inS.startWriteParams();
            ByteArrayHelper.write(ostr, ret);
            inS.endWriteParams(ostr);
            return inS.setResult(ostr);
        }

        public static System.Threading.Tasks.Task<Ice.OutputStream> iceD_OnSavePluginData(SandboxCallback obj, Incoming inS, Ice.Current current)
        {
            iceCheckMode(Ice.OperationMode.Normal, current.mode);
            Ice.InputStream iceP_smObjectHandle_data_in = inS.startReadParams();
            var iceP_smObjectHandle = iceP_smObjectHandle_data_in.readLong();
            // The handle is read before the byte sequence, matching the parameter list.
            var iceP_data = ByteArrayHelper.read(iceP_smObjectHandle_data_in);
            inS.endReadParams();
            var ret = ((SandboxCallbackOperations_)obj).OnSavePluginData(iceP_smObjectHandle, iceP_data, current);
            Ice.OutputStream ostr = inS.startWriteParams();
            ostr.writeBool(ret);
            inS.endWriteParams(ostr);
            return inS.setResult(ostr);
        }

        public static System.Threading.Tasks.Task<Ice.OutputStream> iceD_OnChangeProperty(SandboxCallback obj, Incoming inS, Ice.Current current)
        {
            iceCheckMode(Ice.OperationMode.Normal, current.mode);
            Ice.InputStream iceP_smObjectHandles_ids_handles_flags_values_timestamps_qualities_in = inS.startReadParams();
            var iceP_smObjectHandles = LongArrayHelper.read(iceP_smObjectHandles_ids_handles_flags_values_timestamps_qualities_in);
            var iceP_ids = LongArrayHelper.read(iceP_smObjectHandles_ids_handles_flags_values_timestamps_qualities_in);
            var iceP_handles = LongArrayHelper.read(iceP_smObjectHandles_ids_handles_flags_values_timestamps_qualities_in);
            var iceP_flags = LongArrayHelper.read(iceP_smObjectHandles_ids_handles_flags_values_timestamps_qualities_in);
            var iceP_values = VariantArrayHelper.read(iceP_smObjectHandles_ids_handles_flags_values_timestamps_qualities_in);
            var iceP_timestamps = DoubleArrayHelper.read(iceP_smObjectHandles_ids_handles_flags_values_timestamps_qualities_in);
            var iceP_qualities = ShortArrayHelper.read(iceP_smObjectHandles_ids_handles_flags_values_timestamps_qualities_in);
            // Dispatchers whose parameters include Variant, oscillogram or device sequences call
            // readPendingValues before endReadParams. Those with only scalars, strings and numeric
            // arrays, such as OnMeasures and OnEvents, do not.
            iceP_smObjectHandles_ids_handles_flags_values_timestamps_qualities_in.readPendingValues();
            inS.endReadParams();
            ((SandboxCallbackOperations_)obj).OnChangeProperty(iceP_smObjectHandles, iceP_ids, iceP_handles, iceP_flags, iceP_values, iceP_timestamps, iceP_qualities, current);
            // A void operation still answers, with an empty parameter block.
            return inS.setResult(inS.writeEmptyParams());
        }

        public static System.Threading.Tasks.Task<Ice.OutputStream> iceD_OnMeasures(SandboxCallback obj, Incoming inS, Ice.Current current)
        {
            iceCheckMode(Ice.OperationMode.Normal, current.mode);
            Ice.InputStream iceP_smObjectIds_types_intervalsTypes_values_valuesInterpretations_timesBegin_timesEnd_validities_sources_in = inS.startReadParams();
            var iceP_smObjectIds = LongArrayHelper.read(iceP_smObjectIds_types_intervalsTypes_values_valuesInterpretations_timesBegin_timesEnd_validities_sources_in);
            var iceP_types = LongArrayHelper.read(iceP_smObjectIds_types_intervalsTypes_values_valuesInterpretations_timesBegin_timesEnd_validities_sources_in);
            var iceP_intervalsTypes = LongArrayHelper.read(iceP_smObjectIds_types_intervalsTypes_values_valuesInterpretations_timesBegin_timesEnd_validities_sources_in);
            var iceP_values = DoubleArrayHelper.read(iceP_smObjectIds_types_intervalsTypes_values_valuesInterpretations_timesBegin_timesEnd_validities_sources_in);
            var iceP_valuesInterpretations = LongArrayHelper.read(iceP_smObjectIds_types_intervalsTypes_values_valuesInterpretations_timesBegin_timesEnd_validities_sources_in);
            var iceP_timesBegin = DoubleArrayHelper.read(iceP_smObjectIds_types_intervalsTypes_values_valuesInterpretations_timesBegin_timesEnd_validities_sources_in);
            var iceP_timesEnd = DoubleArrayHelper.read(iceP_smObjectIds_types_intervalsTypes_values_valuesInterpretations_timesBegin_timesEnd_validities_sources_in);
            // validities and sources are byte sequences, read with the same helper as plugin data.
            var iceP_validities = ByteArrayHelper.read(iceP_smObjectIds_types_intervalsTypes_values_valuesInterpretations_timesBegin_timesEnd_validities_sources_in);
            var iceP_sources = ByteArrayHelper.read(iceP_smObjectIds_types_intervalsTypes_values_valuesInterpretations_timesBegin_timesEnd_validities_sources_in);
            inS.endReadParams();
            ((SandboxCallbackOperations_)obj).OnMeasures(iceP_smObjectIds, iceP_types, iceP_intervalsTypes, iceP_values, iceP_valuesInterpretations, iceP_timesBegin, iceP_timesEnd, iceP_validities, iceP_sources, current);
            return inS.setResult(inS.writeEmptyParams());
        }

        public static System.Threading.Tasks.Task<Ice.OutputStream> iceD_OnEvents(SandboxCallback obj, Incoming inS, Ice.Current current)
        {
            iceCheckMode(Ice.OperationMode.Normal, current.mode);
            Ice.InputStream iceP_smObjectIds_eventCodes_eventDatas_timestamps_in = inS.startReadParams();
            var iceP_smObjectIds = LongArrayHelper.read(iceP_smObjectIds_eventCodes_eventDatas_timestamps_in);
            var iceP_eventCodes = LongArrayHelper.read(iceP_smObjectIds_eventCodes_eventDatas_timestamps_in);
            var iceP_eventDatas = DoubleArrayHelper.read(iceP_smObjectIds_eventCodes_eventDatas_timestamps_in);
            var iceP_timestamps = DoubleArrayHelper.read(iceP_smObjectIds_eventCodes_eventDatas_timestamps_in);
            inS.endReadParams();
            ((SandboxCallbackOperations_)obj).OnEvents(iceP_smObjectIds, iceP_eventCodes, iceP_eventDatas, iceP_timestamps, current);
            return inS.setResult(inS.writeEmptyParams());
        }

        public static System.Threading.Tasks.Task<Ice.OutputStream> iceD_OnCommandResult(SandboxCallback obj, Incoming inS, Ice.Current current)
        {
            iceCheckMode(Ice.OperationMode.Normal, current.mode);
            Ice.InputStream iceP_smObjectId_commandType_commandID_commandResultType_commandResult_argumentsTypes_argumentsValues_in = inS.startReadParams();
            // Five scalar longs come before the two sequences. Swapping any two reads would give
            // each a neighbour's value without any error.
            var iceP_smObjectId = iceP_smObjectId_commandType_commandID_commandResultType_commandResult_argumentsTypes_argumentsValues_in.readLong();
            var iceP_commandType = iceP_smObjectId_commandType_commandID_commandResultType_commandResult_argumentsTypes_argumentsValues_in.readLong();
            var iceP_commandID = iceP_smObjectId_commandType_commandID_commandResultType_commandResult_argumentsTypes_argumentsValues_in.readLong();
            var iceP_commandResultType = iceP_smObjectId_commandType_commandID_commandResultType_commandResult_argumentsTypes_argumentsValues_in.readLong();
            var iceP_commandResult = iceP_smObjectId_commandType_commandID_commandResultType_commandResult_argumentsTypes_argumentsValues_in.readLong();
            var iceP_argumentsTypes = LongArrayHelper.read(iceP_smObjectId_commandType_commandID_commandResultType_commandResult_argumentsTypes_argumentsValues_in);
            var iceP_argumentsValues = VariantArrayHelper.read(iceP_smObjectId_commandType_commandID_commandResultType_commandResult_argumentsTypes_argumentsValues_in);
            iceP_smObjectId_commandType_commandID_commandResultType_commandResult_argumentsTypes_argumentsValues_in.readPendingValues();
            inS.endReadParams();
            ((SandboxCallbackOperations_)obj).OnCommandResult(iceP_smObjectId, iceP_commandType, iceP_commandID, iceP_commandResultType, iceP_commandResult, iceP_argumentsTypes, iceP_argumentsValues, current);
            return inS.setResult(inS.writeEmptyParams());
        }

        public static System.Threading.Tasks.Task<Ice.OutputStream> iceD_OnDiagnosticEvent(SandboxCallback obj, Incoming inS, Ice.Current current)
        {
            iceCheckMode(Ice.OperationMode.Normal, current.mode);
            Ice.InputStream iceP_moduleName_smObjectHandle_eventCode_message_in = inS.startReadParams();
            var iceP_moduleName = iceP_moduleName_smObjectHandle_eventCode_message_in.readString();
            // Handle and event code are read as ints. Reading them as longs would shift every
            // later field of the request.
            var iceP_smObjectHandle = iceP_moduleName_smObjectHandle_eventCode_message_in.readInt();
            var iceP_eventCode = iceP_moduleName_smObjectHandle_eventCode_message_in.readInt();
            var iceP_message = iceP_moduleName_smObjectHandle_eventCode_message_in.readString();
            inS.endReadParams();
            ((SandboxCallbackOperations_)obj).OnDiagnosticEvent(iceP_moduleName, iceP_smObjectHandle, iceP_eventCode, iceP_message, current);
            return inS.setResult(inS.writeEmptyParams());
        }

        public static System.Threading.Tasks.Task<Ice.OutputStream> iceD_OnOscillograms(SandboxCallback obj, Incoming inS, Ice.Current current)
        {
            iceCheckMode(Ice.OperationMode.Normal, current.mode);
            Ice.InputStream iceP_oscillograms_in = inS.startReadParams();
            var iceP_oscillograms = OscillogramListHelper.read(iceP_oscillograms_in);
            // The oscillogram list gets the same pending-values step as the Variant-carrying
            // operations.
            iceP_oscillograms_in.readPendingValues();
            inS.endReadParams();
            ((SandboxCallbackOperations_)obj).OnOscillograms(iceP_oscillograms, current);
            return inS.setResult(inS.writeEmptyParams());
        }

        public static System.Threading.Tasks.Task<Ice.OutputStream> iceD_OnNewDevices(SandboxCallback obj, Incoming inS, Ice.Current current)
        {
            iceCheckMode(Ice.OperationMode.Normal, current.mode);
            Ice.InputStream iceP_devices_in = inS.startReadParams();
            var iceP_devices = NewDevicesListHelper.read(iceP_devices_in);
            // The device list is decoded and completed with readPendingValues before the parameter
            // block is closed.
            iceP_devices_in.readPendingValues();
            inS.endReadParams();
            ((SandboxCallbackOperations_)obj).OnNewDevices(iceP_devices, current);
            return inS.setResult(inS.writeEmptyParams());
        }

        /// <summary>
        /// Maps the operation name to a case by binary search over _all, so _all must stay in
        /// ordinal order and each case number must equal the name's index. Example: "OnMeasures"
        /// sits at index 4, so case 4 calls iceD_OnMeasures. A name not in the table gives a
        /// negative index and OperationNotExistException. Adding an operation shifts later indices
        /// and the cases must be renumbered.
        /// </summary>
        public override System.Threading.Tasks.Task<Ice.OutputStream> iceDispatch(Incoming inS, Ice.Current current)
        {
            int pos = System.Array.BinarySearch(_all, current.operation, IceUtilInternal.StringUtil.OrdinalStringComparer);
            if(pos < 0)
            {
                throw new Ice.OperationNotExistException(current.id, current.facet, current.operation);
            }

            // Cases 9 to 12 are the built-in ice_* operations and go to the base-class helpers.
            switch(pos)
            {
                case 0:
                {
                    return iceD_OnChangeProperty(this, inS, current);
                }
                case 1:
                {
                    return iceD_OnCommandResult(this, inS, current);
                }
                case 2:
                {
                    return iceD_OnDiagnosticEvent(this, inS, current);
                }
                case 3:
                {
                    return iceD_OnEvents(this, inS, current);
                }
                case 4:
                {
                    return iceD_OnMeasures(this, inS, current);
                }
                case 5:
                {
                    return iceD_OnNewDevices(this, inS, current);
                }
                case 6:
                {
                    return iceD_OnOscillograms(this, inS, current);
                }
                case 7:
                {
                    return iceD_OnReadPluginData(this, inS, current);
                }
                case 8:
                {
                    return iceD_OnSavePluginData(this, inS, current);
                }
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

            // Reached only if _all holds an index that has no case.
            throw new Ice.OperationNotExistException(current.id, current.facet, current.operation);
        }

        #endregion

        #region Static members

        /// <summary>
        /// Must stay sorted ordinally for ice_isA. ice_id and ice_staticId read index 1.
        /// </summary>
        private static readonly string[] _ids =
        {
            "::Ice::Object",
            "::MireRio::SandboxCallback"
        };

        /// <summary>
        /// The capitalised operation names sort before the lowercase ice_* names because uppercase
        /// letters have lower code points. The case numbers in iceDispatch depend on these
        /// positions.
        /// </summary>
        private static readonly string[] _all =
        {
            "OnChangeProperty",
            "OnCommandResult",
            "OnDiagnosticEvent",
            "OnEvents",
            "OnMeasures",
            "OnNewDevices",
            "OnOscillograms",
            "OnReadPluginData",
            "OnSavePluginData",
            "ice_id",
            "ice_ids",
            "ice_isA",
            "ice_ping"
        };

        #endregion
    }
}
