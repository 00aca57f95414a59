/*
 * Ties the item index model to BaseProxy and supplies /sw/core/system/itemindex as its AppUrl
 * route.
 */
using com.galnotia.sw.model.core.system;

using ItemIndex = com.galnotia.sw.model.core.system.ItemIndex;

namespace com.galnotia.sw.client.proxy.standard.core.system
{
    public class ItemIndex : BaseProxy<com.galnotia.sw.model.core.system.ItemIndex>
    {
        public ItemIndex(string ConnectionString) { }

        public override string AppUrl
        {
            get
            {
                return "/sw/core/system/itemindex";
            }
        }
    }
}
