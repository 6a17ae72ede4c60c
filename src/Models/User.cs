/*
 * Implements IUser over the Entity Framework context Database1Entities3, creating a new context in
 * each method. Registration stores a salted hash in place of the plain password, and the login
 * check verifies against that hash, so Pass only succeeds for users stored through save. User
 * lookups match the exact username. Quiz methods either resolve a category name to its id and read
 * a question, or add questions under a numeric category id.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
using System.Web.Security;
using System.Web.Helpers;
using System.IO;
using System.Data.SqlClient;



namespace MvcApplication1.Models
{
    public class User : IUser
    {
        #region IUser Members
        public void save(UserInfo user)
        {
            using (Database1Entities3 db = new Database1Entities3())
            {
                // Overwrites the password on the passed object itself, so the caller's UserInfo
                // holds the hash after this call.
                user.Password = Crypto.HashPassword(user.Password);
                db.UserInfoes.Add(user);
                db.SaveChanges();
            }
        }
        public bool Pass(string userName, string pswd)
        {
            using (Database1Entities3 db = new Database1Entities3())
            {
                var name = (from x in db.UserInfoes
                            where x.Username.Equals(userName)
                            select x).ToList();
                // p is null when no user has this name, and the method then returns false without
                // calling the verifier.
                var p = name.Select(x => x.Password).FirstOrDefault();
                if (p != null && Crypto.VerifyHashedPassword(p, pswd))
                {
                    return true;
                }

                return false;
            }
        }
        public string Redirect(string un)
        {
            using (Database1Entities3 db = new Database1Entities3())
            {
                var user = (from x in db.UserInfoes
                            where x.Username.Equals(un)
                            select x).ToList();
                // Status of the first matching user, or null when no user has this name.
                string status = user.Select(x => x.Status).FirstOrDefault();
                return status;
            }

        }
        public int checkUserName(string un)
        {
            using (Database1Entities3 db = new Database1Entities3())
            {
                var user = (from x in db.UserInfoes
                            where x.Username.Equals(un)
                            select x).ToList();
                // Number of users with this exact name; 0 means the name is free.
                int s = user.Count;
                return s;
            }
        }

        public Quiz StartQuizCS(String cs)
        {
            Database1Entities3 db = new Database1Entities3();
            // First throws InvalidOperationException when no category has this name, and the query
            // below throws it too when the category has no questions.
            Category selCat = (from x in db.Categories
                               where x.Name.Equals(cs)
                               select x).First();
            int selCategory = selCat.Id;
            Quiz q = (from x in db.Quizs
                      where x.Category == selCategory
                      select x).First();
            return q;
          
        }
        public Quiz StartQuizGs(String gs)
        {
            Database1Entities3 db = new Database1Entities3();
            Category selCat = (from x in db.Categories
                               where x.Name.Equals(gs)
                               select x).First();
            int selCategory = selCat.Id;
            Quiz q = (from x in db.Quizs
                      where x.Category == selCategory
                      select x).First();
            return q;

        }
        public Quiz StartQuizGk(String gk)
        {
            Database1Entities3 db = new Database1Entities3();
            Category selCat = (from x in db.Categories
                               where x.Name.Equals(gk)
                               select x).First();
            int selCategory = selCat.Id;
            Quiz q = (from x in db.Quizs
                      where x.Category == selCategory
                      select x).First();
            return q;

        }
        
        /// <summary>
        /// category is the numeric category id stored directly on the question, not a category
        /// name.
        /// </summary>
        public void AddQuiz(String question,String a,String b,String c,String d,String correct,int category)
        {
            Database1Entities3 db = new Database1Entities3();
            Quiz q = new Quiz();
            q.Question = question;
            q.OptionA = a;
            q.OptionB = b;
            q.OptionC = c;
            q.OptionD = d;
            q.Correct = correct;
            q.Category = category;

            db.Quizs.Add(q);
            db.SaveChanges();
        }
        public void UploadQuiz(HttpPostedFileBase file, String category)
        {
            Database1Entities3 db = new Database1Entities3();
            // The upload is written to a fixed name in the temp folder and read back from that
            // file.
            file.SaveAs(Path.Combine(Path.GetTempPath(), "quiz.txt"));
            using (StreamReader fr = new StreamReader(new FileStream(Path.Combine(Path.GetTempPath(), "quiz.txt"), FileMode.Open)))
            {
                Quiz q = new Quiz();
                int cat=0;

                // The first line names the category; an empty file yields an empty string, which
                // leaves cat at 0, and the loop below does not run.
                String categoryName = fr.ReadLine() ?? "";

                // Only these three exact names map to ids 1 to 3; any other name leaves cat at 0.
                if (categoryName.Equals("Computer Science"))
                {
                    cat = 1;

                }
                else if(categoryName.Equals("General Knowledge"))
                {
                    cat = 2;
                }
                else if(categoryName.Equals("General Science"))
                {
                    cat = 3;
                }

                // After the category line, the file is read in blocks of six lines: question,
                // options A to D, then the correct answer. For example, twelve lines after the
                // header give two passes. Lines missing at the end of a block come back as null.
                while(!fr.EndOfStream)
                {
                    q.Category=cat;
                    q.Question=fr.ReadLine();
                    q.OptionA=fr.ReadLine();
                    q.OptionB=fr.ReadLine();
                    q.OptionC=fr.ReadLine();
                    q.OptionD=fr.ReadLine();
                    q.Correct=fr.ReadLine();

                    db.Quizs.Add(q);
                    // SaveChanges runs once per block rather than once after the loop.
                    db.SaveChanges();
                }
            }
            
        }
        
        #endregion
    }
    
    
}
