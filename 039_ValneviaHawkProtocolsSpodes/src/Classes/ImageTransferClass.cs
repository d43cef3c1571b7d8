/*
 * Class id, attribute indexes, logical name and method indexes of the image transfer object, the
 * object used when the device software is written in blocks.
 */
namespace Valnevia.Hawk.Protocols.Spodes.Classes
{
	public static class ImageTransferClass
	{
		public const SpodesClass CID = SpodesClass.ImageTransfer;
		public static class Attr
		{
			public const byte ImageBlockSize = 2;
			public const byte ImageTransferredBlocksStatus = 3;
			public const byte ImageFirstNotTransferredBlockNumber = 4;
			public const byte ImageTransferEnabled = 5;
			public const byte ImageTransferStatus = 6;
			public const byte ImageToActivateInfo = 7;
		}
		public static class LN
		{
			public const string ImageTransfer = "0.0.44.0.0.255";
		}
		public static class Method
		{
			/// <summary>
			/// Method indexes 1 to 4 are numbered in the order initiate, block transfer, verify,
			/// activate.
			/// </summary>
			public const byte ImageTransferInitiate = 1;
			public const byte ImageBlockTransfer = 2;
			public const byte ImageVerify = 3;
			public const byte ImageActivate = 4;
		}
	}
}
