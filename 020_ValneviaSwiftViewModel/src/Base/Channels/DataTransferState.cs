/*
 * Lists the states of a data transfer: idle, sending or receiving.
 */
namespace Valnevia.Swift.ViewModel.Base.Channels {
	public enum DataTransferState {
        Idle,

        Sending,

        Recieving
    }
}
