namespace com.galnotia.sw.model.core.data
{
    public class Expression
    {
        // A System.Linq.Dynamic.Core predicate, such as FileName.Contains("a")
        public string Where { get; set; }
    }
}
