using Valnevia.Hawk.Connections.MB03.Enums;

namespace Valnevia.Hawk.Connections.MB03
{
    internal interface IMB03DriverInternal
    {
        /// <summary>
        /// Takes both a cancellation token and a timeout, so a call can end by either.
        /// </summary>
        Task<ReceiveResult> SendCommandAsync(MB03Command cmd, WirelessType wtype,
            ReadOnlyMemory<byte> msgData, Memory<byte> replyBuffer,
            CancellationToken cancellation, TimeSpan timeout);

        Task<ReceiveResult> WaitAnswerAsync(MB03Command cmd, WirelessType wtype, Memory<byte> buffer, TimeSpan timeout,
            CancellationToken cancellation);

        Task<ConnectionResult> SendMessageAsync(MB03Command cmd, WirelessType wtype,
            ReadOnlyMemory<byte> data, bool waitAnswer);

        bool IsOpen { get; }
        ushort ProtocolRevision { get; }
        /// <summary>
        /// May be null; callers must check before use.
        /// </summary>
        RouteSettings? RouteSettings { get; }
    }

    internal static class Consts
    {
        /// <summary>
        /// SLIP-style framing: an End or Esc byte inside a frame is sent as Esc followed by EscEnd
        /// or EscEsc.
        /// </summary>
        public const byte End = 0xC0;
        public const byte Esc = 0xDB;
        public const byte EscEnd = 0xDC;
        public const byte EscEsc = 0xDD;
        public const ushort MB03ProtocolRevision = 3;
        /// <summary>
        /// Differs from MB03ProtocolRevision, so it serves as a sentinel.
        /// </summary>
        public const ushort UnknownProtocolRevision = 0xFFFF;
        /// <summary>
        /// Room for 100 maximum-size frames: 100 × 512 = 51200 bytes.
        /// </summary>
        public const ushort MaxReceiveBufferSize = 51200;
        public const ushort MaxMB03FrameSize = 512;
        public const ushort MinMB03FrameSize = 7;
        public const byte CRC16Size = 2;
        public const byte MaxDfuFrameSize = 250;
        public const byte MinDfuFrameSize = 4;
        /// <summary>
        /// A two-byte status; CommandStatusSuccess matches ErrorCode.Success.
        /// </summary>
        public const byte CommandStatusSize = 2;
        public const ushort CommandStatusSuccess = 0;
        public const byte InvalidHandle = 0xFF;
        public const byte BleConnectionIdleTimeout = 20;
        public const byte HdlcFrameStartEnd = 0x7E;

        public const byte DFU_CID = 0;
        public const byte SYS_CID = 1;
    }
}

namespace Valnevia.Hawk.Connections.MB03.Enums
{
    internal enum ErrorCode : UInt16
    {
        Success = 0, // SL_STATUS_OK
        BadArgument = 2,
        NotFound = 0x2D, // SL_STATUS_NOT_FOUND
        NotReady = 3, // SL_STATUS_NOT_READY
        InvalidParameter = 0x21, // SL_STATUS_INVALID_PARAMETER
        PhyTXBusy = 0x8C, // SL_STATUS_PHY_TXBUSY
        AlreadyOpen = 0x100B, // SI_ERR_SERIAL_ALREADY_OPEN
    }

    internal enum FrameType
    {
        /// <summary>
        /// Request is an alias of Command, so both compare equal.
        /// </summary>
        Command, Request = Command,
        Answer,
        Event
    }

    internal enum BootMode
    {
        /**
        * @brief Boot in normal mode
        */
        BootModeNormal,
        /**
         * @brief Boot in UART device firmware update mode
         */
        BootModeUartDfu,
        /**
         * @brief Boot in OTA device firmware update mode
         */
        BootModeOtaDfu
    }

    /// <summary>
    /// Response and Command share value 0, so the value alone can't tell them apart.
    /// </summary>
    internal enum DFUMsgType
    {
        /** Response */
        Response = 0,
        /** Command */
        Command = 0,
        /** Event */
        Event = 1
    }

    internal enum DFUDevType
    {
        BLE = 4, /**< BLE (Bluetooth LE) */
        BMesh = 5 /**< BMesh (Bluetooth mesh per BT 4.2 standard) */
    }

    internal enum DFUCommand : byte
    {
        // [0-15]  DFU commands apply only when bootloader is running in DFU mode
        // ----------------------------------------------------------------------
        // Command				Hex	Description
        // ----------------------------------------------------------------------
        dfuReset               = 0x00,  //Reset device
        dfuFlashSetAddress     = 0x01,  //Set address offset in flash
        dfuFlashUpload         = 0x02,  //Upload data chunk and write to flash at the set address offset.
        dfuFlashUploadFinish   = 0x03,  //Finalize DFU operation and perform validation (like CRC check) and image parsing.
        /// <summary>
        /// At 0x11 it lies outside the DFU-only range 0–15 above.
        /// </summary>
        cmdSystemReset         = 0x11,  //Reset device
    };
}
