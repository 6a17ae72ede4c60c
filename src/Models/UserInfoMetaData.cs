/*
 * Declares validation rules for user fields: username and password are required, each with its own
 * error message, and the other fields have no rules.
 */
using System.ComponentModel.DataAnnotations;
namespace MvcApplication1.Models
{
    public class UserInfoMetaData
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        [Required(ErrorMessage = "User Name is Required")]
        public string Username { get; set; }

        [Required(ErrorMessage = "Password is Required")]
        public string Password { get; set; }

       
        public string Status { get; set; }
    }
    
}
