/*
 * Holds a user's first and last name, username, password and status as strings.
 */
namespace MvcApplication1.Models
{
    using System;
    using System.ComponentModel.DataAnnotations;
    
    /// <summary>
    /// Data annotations for these properties are read from UserInfoMetaData rather than declared
    /// here.
    /// </summary>
    [MetadataType(typeof(UserInfoMetaData))]
    public class UserInfo
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Status { get; set; }
    }
}
