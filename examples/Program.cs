// The host's part, and no more: fill the stand-in host, create the plug-in as the host does, dispose it.
using System;
using HostStub;
using SmartOrderPlugin;

Host.Reset();
var plugin = new Plugin();
Console.WriteLine("Plug-in created: " + plugin.GetType().FullName);
plugin.Dispose();
