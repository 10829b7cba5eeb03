/*
 * Lists reporting categories, each with a name, a full-report flag and localisation keys for its
 * name and description.
 */
namespace GARRAREX.ConfigurationClasses {
    public class ReportingCategories {
        public Category[] Categories;

        public class Category {
            public string Name;
            public bool FullReport;
            public string LocKeyName;
            public string LocKeyDesc;
        }
    }
}
