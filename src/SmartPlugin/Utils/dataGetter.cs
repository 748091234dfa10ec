using System;

namespace SmartPlugin.Utils
{
    public static class dataGetter
    {
        public static ConnectedData requestAPI()
        {
            throw new NotImplementedException("issue 12");
        }
    }
}
