/*
 * Implements IService1 with two methods that ignore their argument and return null.
 */
using System.ServiceModel;
using System.Xml.Serialization;
using Resto.Front.Api;

namespace SmartPlugin.Service
{
	public class Service1 : IService1
	{
		public string Method1(string x)
		{
			return default(string);
		}

		public string Method2(string x)
		{
			return default(string);
		}
	}
}
