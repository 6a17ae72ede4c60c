/*
 * Holds a category's Id and Name along with the collection of Quiz objects it holds.
 */
namespace MvcApplication1.Models
{
    using System;
    using System.Collections.Generic;
    
    public class Category
    {
        public int Id { get; set; }
        public string Name { get; set; }
    
        public virtual ICollection<Quiz> Quizs { get; set; }
    }
}
