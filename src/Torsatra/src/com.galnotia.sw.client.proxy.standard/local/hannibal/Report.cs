/*
 * Ties the hannibal report model to BaseProxy and supplies /sw/local/hannibal/report as its AppUrl
 * route.
 */
using com.galnotia.sw.model.local.hannibal;

namespace com.galnotia.sw.client.proxy.standard.local.hannibal
{
    public class Report : BaseProxy<com.galnotia.sw.model.local.hannibal.Report>
    {
        public Report(string ConnectionString) { }

        public override string AppUrl
        {
            get
            {
                return "/sw/local/hannibal/report";
            }
        }
    }
}
