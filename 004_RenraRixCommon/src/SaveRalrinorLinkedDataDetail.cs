/*
 * Carries personal details to save, with SaveRalrinorLinkedDataDetailobj wrapping one instance.
 * Dates are kept as strings, so this class enforces no format, and each bool starts false until
 * set.
 */
namespace RenraRix.Common
{
    public class SaveRalrinorLinkedDataDetail
    {
        public string Name { get; set; }

        public bool IsStudent { get; set; }

        public string TelNo { get; set; }
        
        public string Gender { get; set; }
        
        public string UniversityName { get; set; }
        
        public string UniversityEmail { get; set; }
        
        /// <summary>
        /// Held as text like DateOfBirth; no parsing or check is done here.
        /// </summary>
        public string CourseEndDate { get; set; }
        
        public string DateOfBirth { get; set; }
        
        public bool ShowDialog { get; set; }

        public string UserName { get; set; }
        
        public string CommunityType { get; set; }
        
        public string SchoolName { get; set; }
        
        public string UserID { get; set; }

        public string Flag { get; set; }
    }
    
    public class SaveRalrinorLinkedDataDetailobj
    {
        public SaveRalrinorLinkedDataDetail SaveRalrinorLinkedDataDetail { get; set; }
    }
    
}
