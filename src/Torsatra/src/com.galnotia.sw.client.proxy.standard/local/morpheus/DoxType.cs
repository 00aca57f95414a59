/*
 * Ties the morpheus dox type model to BaseProxy and supplies /sw/local/morpheus/doxtype as its
 * AppUrl route.
 */
using com.galnotia.sw.model.local.morpheus;

using DoxType = com.galnotia.sw.model.local.morpheus.DoxType;

namespace com.galnotia.sw.client.proxy.standard.local.morpheus
{
    public class DoxType : BaseProxy<com.galnotia.sw.model.local.morpheus.DoxType>
    {
        public DoxType(string ConnectionString) { }

        public override string AppUrl
        {
            get
            {
                return "/sw/local/morpheus/doxtype";
            }
        }
    }
}
