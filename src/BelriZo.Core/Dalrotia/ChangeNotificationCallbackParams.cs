/*
 * Value types bundling the arguments of change-notification and no-new-data callbacks. Being
 * structs they are copied when passed, and Context and Parameters are untyped, so receivers must
 * cast them.
 */
using System.Collections;
using System.Collections.Generic;

namespace BelriZo.Core.Dalrotia
{
    public struct ChangeNotificationCallbackParams
    {
        public ChangeType ChangeType { get; set; }
        public DalrotiaBackend Backend { get; set; }
        public string DalrotiaIdentifier { get; set; }
        public DalrotiaProfile Profile { get; set; }
        public IEnumerable<object> MonitoredObjects { get; set; }
        public object Context { get; set; }
        public object Parameters { get; set; }
    }

    public struct NoNewDataCallbackParams
    {
        public DalrotiaBackend Backend { get; set; }
        public string DalrotiaIdentifier { get; set; }
    }
}
