/*
 * Ties the morpheus dox attribute model to BaseProxy and supplies /sw/local/morpheus/doxattribute
 * as its AppUrl route.
 */
using com.galnotia.sw.model.local.morpheus;

using DoxAttribute = com.galnotia.sw.model.local.morpheus.DoxAttribute;

namespace com.galnotia.sw.client.proxy.standard.local.morpheus
{
    public class DoxAttribute : BaseProxy<com.galnotia.sw.model.local.morpheus.DoxAttribute>
    {
        public DoxAttribute(string ConnectionString) { }

        public override string AppUrl
        {
            get
            {
                return "/sw/local/morpheus/doxattribute";
            }
        }
    }
}
