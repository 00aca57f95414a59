/*
 * Two entity types that add no members of their own to BaseClass.
 */
namespace com.galnotia.sw.model.core.system
{
    public class ItemIndex : BaseClass { }

    public class Language : BaseClass { }
}
