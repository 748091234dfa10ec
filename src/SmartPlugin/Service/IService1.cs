/*
 * Declares a WCF service contract with two operations that each take and return a string.
 */
using System.ServiceModel;

namespace SmartPlugin.Service
{
    [ServiceContract]
    public interface IService1
    {
        [OperationContract]
        string Method1(string x);

        [OperationContract]
        string Method2(string x);

    }
}
