/*
 * Holds one question's text, four option strings OptionA to OptionD, a Correct string and an
 * integer Category.
 */
namespace MvcApplication1.Models
{
    using System;
    
    public class Quiz
    {
        public int Id { get; set; }
        public string Question { get; set; }
        public string OptionA { get; set; }
        public string OptionB { get; set; }
        public string OptionC { get; set; }
        public string OptionD { get; set; }
        public string Correct { get; set; }
        public int Category { get; set; }
    }
}
