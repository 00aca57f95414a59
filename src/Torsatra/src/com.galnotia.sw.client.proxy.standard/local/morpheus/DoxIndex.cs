/*
 * Ties the morpheus dox index model to BaseProxy and supplies /sw/local/morpheus/doxindex as its
 * AppUrl route.
 */
using com.galnotia.sw.model.local.morpheus;

using DoxIndex = com.galnotia.sw.model.local.morpheus.DoxIndex;

namespace com.galnotia.sw.client.proxy.standard.local.morpheus
{
    public class DoxIndex : BaseProxy<com.galnotia.sw.model.local.morpheus.DoxIndex>
    {
        public DoxIndex(string ConnectionString) { }

        public override string AppUrl
        {
            get
            {
                return "/sw/local/morpheus/doxindex";
            }
        }
    }
}
