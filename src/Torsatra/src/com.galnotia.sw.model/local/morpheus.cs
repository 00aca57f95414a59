/*
 * Model classes, most of them built on BaseClass and its Guid Id, that link to each other through
 * Guid fields: a Dox points to a Directory by DirectoryId, and a DoxIndex points to a Dox by
 * DoxId.
 */
using System;
using System.Collections.Generic;

namespace com.galnotia.sw.model.local.morpheus
{
    public class Directory : BaseClass { }

    public class DoxAttribute : BaseClass { }

    public class DoxType : BaseClass { }

    public class DoxQueued : BaseClass { }

    public class Dox : BaseClass
    {
        public Guid DirectoryId { get; set; }
        public string FileName { get; set; }
    }

    public class DoxIndex : BaseClass
    {
        public Guid DoxId { get; set; }
        public Guid ItemIndexId { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// Unlike the stored Dox, this class has no Id; it carries only the target DirectoryId.
    /// </summary>
    public class DoxInput
    {
        public Guid DirectoryId { get; set; }
    }

    public class DoxFile
    {
        public string FileName { get; set; }
        public byte[] Data { get; set; }
        public string Data64 { get; set; }
    }

    /// <summary>
    /// Doxs and DoxIndexs are two flat lists; index rows belong to a Dox only through a matching
    /// DoxIndex.DoxId.
    /// </summary>
    public class DoxViewGrid
    {
        public List<Dox> Doxs { get; set; }
        public List<DoxIndex> DoxIndexs { get; set; }
    }

    public class DoxsIndexs
    {
        public List<DoxIndex> DoxIndexs { get; set; }
    }

    public class DoxEmail
    {
        public string To { get; set; }
        public List<Guid> DoxIds { get; set; }
    }
}
