/*
 * Per-order lock record holding the ids, the expiry time, the semaphore guarding the order, and
 * the operation service and credentials used to act on it.
 */
using System;
using System.Threading;
using Resto.Front.Api;
using Resto.Front.Api.Data.Security;

namespace SmartOrderPlugin
{
	public class LockedOrder
	{
		public Guid License { get; set; }
		public Guid OrderId { get; set; }
		public DateTime TimeOut { get; set; }
		public DateTime UnlockDateTime { get => TimeOut; set => TimeOut = value; }
		public Semaphore Locker { get; set; }

		public IOperationService OperationService { get; set; }
		public ICredentials Credentials { get; set; }
	}

}
