/*
 * Declares the operations the web code relies on: registering users, checking their login, status
 * and name use, fetching a first question for a quiz category, and adding quiz questions singly or
 * from an uploaded file.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
using System.Web.Security;
using System.Data.SqlClient;
using MvcApplication1;

namespace MvcApplication1.Models
{
    public interface IUser
    {
        void save(UserInfo user);
        string Redirect(string userName);
        int checkUserName(string userName);
        Quiz StartQuizCS(string cs);
        Quiz StartQuizGk(string gk);
        Quiz StartQuizGs(string gs);
        void AddQuiz(String question, String a, String b, String c, String d, String correct, int category);
        void UploadQuiz(HttpPostedFileBase file, string category);
        bool Pass(string userName, string pswd);
        
        
    }
   
}
