/*
 * Ties the morpheus directory model to BaseProxy and supplies /sw/local/morpheus/directory as its
 * AppUrl route.
 */
using com.galnotia.sw.model.local.morpheus;

using Directory = com.galnotia.sw.model.local.morpheus.Directory;

namespace com.galnotia.sw.client.proxy.standard.local.morpheus
{
    public class Directory : BaseProxy<com.galnotia.sw.model.local.morpheus.Directory>
    {
        public Directory(string ConnectionString) { }

        public override string AppUrl
        {
            get
            {
                return "/sw/local/morpheus/directory";
            }
        }
    }
}
