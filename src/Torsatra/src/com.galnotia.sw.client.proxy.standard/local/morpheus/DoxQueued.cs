/*
 * Ties the morpheus queued dox model to BaseProxy and supplies /sw/local/morpheus/doxqueued as its
 * AppUrl route.
 */
using com.galnotia.sw.model.local.morpheus;

using DoxQueued = com.galnotia.sw.model.local.morpheus.DoxQueued;

namespace com.galnotia.sw.client.proxy.standard.local.morpheus
{
    public class DoxQueued : BaseProxy<com.galnotia.sw.model.local.morpheus.DoxQueued>
    {
        public DoxQueued(string ConnectionString) { }

        public override string AppUrl
        {
            get
            {
                return "/sw/local/morpheus/doxqueued";
            }
        }
    }
}
