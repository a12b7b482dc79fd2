/*
 * Declares an empty desktop client deriving from RemotingInterface.
 */
namespace GalbeMex.Toolbox.Desktop {
    public class RemotingClient : RemotingInterface {
        public RemotingClient() {
        }
    }
}
