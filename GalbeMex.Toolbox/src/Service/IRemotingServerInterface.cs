/*
 * Exposes service settings by key over a WCF session; values travel as object, so their runtime
 * types must be known to the serializer.
 */
using System.ServiceModel;
using System.ServiceModel.Description;

using GalbeMex.Toolbox.Installer;

namespace GalbeMex.Toolbox.Service
{
    [ServiceContract(Namespace = "http://toolbox.example"
    , SessionMode = SessionMode.Required
    , CallbackContract = typeof(IRemotingClientInterface)
    )]
    public interface IRemotingServerInterface
    {
        [OperationContract()]
        object GetSetting(string argKey);

        [OperationContract()]
        void SetSetting(string argKey, object argValue);
    }
}
