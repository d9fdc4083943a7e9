/*
 * Holds two feature switches set from a profile by Apply, which returns this for chaining; a null
 * profile sets both to false.
 */
using System;
using BelriZo.Core.Dalrotia;

namespace BelriZo.Core
{
    [Serializable]
    public class GeneralSettings
    {
        public bool SelfService;
        public bool LocalPrinting;

        public GeneralSettings Apply(DalrotiaProfile profile)
        {
            SelfService = profile?.SelfService ?? false;
            LocalPrinting = profile?.LocalPrinting ?? false;

            return this;
        }
    }
}
