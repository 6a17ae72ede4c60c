/*
 * Entity Framework context that opens the database named by the Database1Entities3 connection
 * string and exposes the category, quiz, result and user tables the controllers read and save.
 */
namespace MvcApplication1.Models
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    
    public class Database1Entities3 : DbContext
    {
        public Database1Entities3()
            : base("name=Database1Entities3")
        {
        }
    
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Stops Code First from building the model, so the mapping must come from the model
            // behind the connection string.
            throw new UnintentionalCodeFirstException();
        }
    
        public DbSet<Category> Categories { get; set; }
        public DbSet<Quiz> Quizs { get; set; }
        public DbSet<Result> Results { get; set; }
        public DbSet<UserInfo> UserInfoes { get; set; }
    }
}
