/*
 * Contact details for one department, with flags that tell whether a phone number or an email
 * address is present.
 */
namespace SylaTra.Application.Common.Models
{
    public class Department
    {
        public string Name { get; set; }        
        public string EmailAddress { get; set; }
        public string PhoneNumber { get; set; }

        /// <summary>
        /// Both flags are false for null and for an empty string.
        /// </summary>
        public bool IsPhoneNumberAvailable 
        {
            get
            {
                return !string.IsNullOrEmpty(PhoneNumber);
            }
        }

        public bool IsEmailAvailable
        {
            get
            {
                return !string.IsNullOrEmpty(EmailAddress);
            }
        }
    }
}
