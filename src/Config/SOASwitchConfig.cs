/*
 * Feature flags read from the SOASwitch node. EnableESB starts true and the others false, and
 * ReadConfig overwrites all five when that node exists.
 */
using System;

namespace Ant.SOA.Core.Config
{
    class SOASwitchConfig
    {
        public SOASwitchConfig()
        {
            this.EnableESB = true;    
        }

        public Boolean EnableESB { get; set; }
        public Boolean DataTraceSwitch { get; set; }
        public Boolean RemoteUrl { get; set; }
        public Boolean Authorization { get; set; }
        public Boolean Encoding { get; set; }
    }
}
