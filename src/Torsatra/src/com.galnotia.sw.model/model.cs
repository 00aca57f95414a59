/*
 * BaseClass gives each derived model a Guid Id; Mandate adds a Name.
 */
using System;

namespace com.galnotia.sw.model
{
    public class BaseClass
    {
        public Guid Id { get; set; }
    }

    public class Mandate : BaseClass
    {
        public string Name { get; set; }
    }
}
