/*
 * Holds one stored quiz result for a user and category, where question count, correct count and
 * score may be null.
 */
namespace MvcApplication1.Models
{
    using System;
    
    public class Result
    {
        public int Id { get; set; }
        public string Username { get; set; }
        public Nullable<int> TotalQuestions { get; set; }
        public Nullable<int> Correct { get; set; }
        public Nullable<int> Score { get; set; }
        public string Category { get; set; }
    
        /// <summary>
        /// Navigation link to the owning user's record.
        /// </summary>
        public virtual UserInfo UserInfo { get; set; }
    }
}
