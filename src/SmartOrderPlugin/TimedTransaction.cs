/*
 * Pairs a client request with an id, a timeout time and a run-on-timeout flag that defaults to
 * true.
 */
using Resto.Front.Api;
using System;
namespace SmartOrderPlugin
{
  public class TimedTransaction
  {

    public Guid id { get; set; }
    public ClientRequest request { get; set; }
    public DateTime timeOut { get; set; }
    public bool execOnTimeOut { get; set; } = true;
  }
}
