/*
 * Ties the language model to BaseProxy and supplies /sw/core/system/language as its AppUrl route.
 */
using com.galnotia.sw.model.core.system;

using Language = com.galnotia.sw.model.core.system.Language;

namespace com.galnotia.sw.client.proxy.standard.core.system
{
    public class Language : BaseProxy<com.galnotia.sw.model.core.system.Language>
    {
        public Language(string ConnectionString) { }

        public override string AppUrl
        {
            get
            {
                return "/sw/core/system/language";
            }
        }
    }
}
