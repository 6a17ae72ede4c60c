/*
 * Admin area of the quiz site. Before any action runs, OnActionExecuting sends anyone whose
 * session user is not an admin back to Home. Questions are added from an uploaded file or a form
 * through the injected IUser, and edited or deleted directly through the Entity Framework context.
 * Admins preview questions one at a time, or step through a category's question list kept in
 * session. The stepping actions share the session keys index, questions and quiz with each other
 * and with UserController, and quiz records which action owns the current list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using MvcApplication1.Models;

namespace MvcApplication1.Controllers
{
    public class AdminController : Controller
    {
        //
        // GET: /Admin/
        private IUser user;
        /// <summary>
        /// The IUser argument comes from the Ninject binding to User.
        /// </summary>
        public AdminController(IUser user)
        { 
            this.user = user;
        }

        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // user.Redirect turns a username into its role string, and only "admin" passes.
            // Setting filterContext.Result cancels the action and returns the redirect instead.
            if (Session["uname"] == null || user.Redirect(Session["uname"].ToString()) != "admin")
            {
                filterContext.Result = RedirectToAction("Index", "Home");
            }
        }

        public ActionResult Index()
        { 
            return View();
        }

    public ActionResult AddQuiz()
    {
        return View();
    }
    public ActionResult DeleteQuiz()
    {
        return View();
    }
    public ActionResult Srch_UpdateQuiz()
    {
        return View();
    }
    public ViewResult ViewQuiz()
    {
        return View();
    }
    public ViewResult ViewUsers()
    {
        Database1Entities3 entities = new Database1Entities3();
        // Loads every user row into a list for the view.
        return View(entities.UserInfoes.ToList());
    }
    public ViewResult Help()
    {
        return View();
    }
    public ActionResult AddQuizFromFile()
    {
        
        // The request must carry at least one file, and only the first one is used. The category
        // comes from the form field h1.
        HttpPostedFileBase file = Request.Files[0];
        string category = Request["h1"];
        user.UploadQuiz(file, category);
        return View("Index");
    }

    public ActionResult AddQuizManually()
    {
        string category = Request["h1"];
        ViewBag.Category = category;
        return View();
    }


     [HttpPost]
    public ActionResult AddManually()
    {
        string category = Request["h1"];
        // Maps the category label to its Category id: "cs" gives 1, "General Knowledge" 2 and
        // "General Science" 3. Any other label leaves 0, and a missing h1 leaves category null, so
        // Equals throws.
        int cat=0;
        if (category.Equals("cs"))
        {
            cat = 1;
        }
        else if (category.Equals("General Knowledge"))
        {
            cat = 2;
        }
        else if (category.Equals("General Science"))
        {
            cat = 3;
        }
        string question = Request["ques"];
        string option_a = Request["a"];
        string option_b = Request["b"];
        string option_c = Request["c"];
        string option_d = Request["d"];
        string correct_option = Request["correct"];

        // Saves the question through IUser, then shows the manual-entry form again so another
        // question can be typed.
        user.AddQuiz(question, option_a, option_b, option_c, option_d, correct_option, cat);
        return View("AddQuizManually");
    }


      [HttpPost]
    public ActionResult AddMore()
    {
        // Same mapping and save as AddManually, and both post back to the manual-entry view.
        string category = Request["h1"];
        int cat = 0;
        if (category.Equals("cs"))
        {
            cat = 1;
        }
        else if (category.Equals("General Knowledge"))
        {
            cat = 2;
        }
        else if (category.Equals("General Science"))
        {
            cat = 3;
        }
        string question = Request["ques"];
        string option_a = Request["a"];
        string option_b = Request["b"];
        string option_c = Request["c"];
        string option_d = Request["d"];
        string correct_option = Request["correct"];

        user.AddQuiz(question, option_a, option_b, option_c, option_d, correct_option, cat);
        return View("AddQuizManually");
    }


    public ViewResult ViewQuizGs()
    {
        string cat = "General Science";
        // Passes the category name, not its id, to IUser, which returns the single Quiz to show.
        Quiz q= user.StartQuizGs(cat);
        return View(q);
    }
    public ActionResult ViewQuizG()
    {
        // A new pass starts when no index is stored or the stored list belongs to another action;
        // otherwise each request moves one question forward. Example: a list of 3 shows indexes 0,
        // 1 and 2, and the fourth request reaches 3 and ends the pass.
        if (Session["index"] == null || !"ViewQuizG".Equals(Session["quiz"]))
        {
            Database1Entities3 entities = new Database1Entities3();
            int cat = 3;
            // rm.Next(n) returns 0 to n-1, so with one matching category the pick is always 0.
            // With none, Next(0) returns 0 and ElementAt throws.
            Category[] categories = entities.Categories.Where(x => x.Id.Equals(cat)).ToArray();
            Random rm = new Random();
            int random_category = rm.Next(categories.Length);
            // The category's related questions are copied into a list so they can live in session
            // across requests.
            List<Quiz> questions = categories.ElementAt(random_category).Quizs.ToList();
            Session["questions"] = questions;
            Session["index"] = 0;
            Session["quiz"] = "ViewQuizG";
        }
        else
        {
            Session["index"] = ((int)Session["index"]) + 1;
        }
        List<Quiz> current_questions = (List<Quiz>)Session["questions"];
        int index = (int)Session["index"];
        if (index >= current_questions.Count)
        {
            // Removes index and questions but keeps quiz. Because index is then null, the next
            // visit starts a fresh pass.
            Session.Remove("index");
            Session.Remove("questions");
            return RedirectToAction("Index");
        }
        return View(current_questions.ElementAt(index));
    }
    public ViewResult ViewQuizGk()
    {
        string cat = "General Knowledge";
        Quiz q = user.StartQuizGk(cat);
        return View(q);
    }
    public ActionResult ViewQuizK()
    {
        // Same stepping scheme as ViewQuizG, for Category id 2.
        if (Session["index"] == null || !"ViewQuizK".Equals(Session["quiz"]))
        {
            Database1Entities3 entities = new Database1Entities3();
            int cat = 2;
            Category[] categories = entities.Categories.Where(x => x.Id.Equals(cat)).ToArray();
            Random rm = new Random();
            int random_category = rm.Next(categories.Length);
            List<Quiz> questions = categories.ElementAt(random_category).Quizs.ToList();
            Session["questions"] = questions;
            Session["index"] = 0;
            Session["quiz"] = "ViewQuizK";
        }
        else
        {
            Session["index"] = ((int)Session["index"]) + 1;
        }
        List<Quiz> current_questions = (List<Quiz>)Session["questions"];
        int index = (int)Session["index"];
        if (index >= current_questions.Count)
        {
            Session.Remove("index");
            Session.Remove("questions");
            return RedirectToAction("Index");
        }
        return View(current_questions.ElementAt(index));
    }
    public ViewResult ViewQuizCS()
    {
        string cat = "Computer Science";
        Quiz q= user.StartQuizCS(cat);
        return View(q);
    }

    public ActionResult ViewQuizC()
    {
            // Same stepping scheme as ViewQuizG, for Category id 1.
            if (Session["index"] == null || !"ViewQuizC".Equals(Session["quiz"]))
            {
                Database1Entities3 entities = new Database1Entities3();
                int cat = 1;
                Category[] categories= entities.Categories.Where(x =>x.Id.Equals(cat)).ToArray();
                Random rm = new Random();
                int random_category = rm.Next(categories.Length);
                List<Quiz> questions=categories.ElementAt(random_category).Quizs.ToList();
                Session["questions"] = questions;
                Session["index"] = 0;
                Session["quiz"] = "ViewQuizC";
            }
            else
            {
                Session["index"] = ((int)Session["index"]) + 1;
            }
            List<Quiz> current_questions = (List<Quiz>)Session["questions"];
            int index = (int)Session["index"];
            if (index >= current_questions.Count)
            {
                Session.Remove("index");
                Session.Remove("questions");
                return RedirectToAction("Index");
            }
            return View(current_questions.ElementAt(index));
    }



    public ActionResult Edit(int id)
    {
        Database1Entities3 entities = new Database1Entities3();

        // Returns 404 when no question has this id; otherwise shows the edit form bound to that
        // question.
        Quiz q = entities.Quizs.Find(id);
        if (q == null)
        {
            return HttpNotFound();
        }
        return View("Edit",q);
    }


    public ActionResult Edit1(Quiz q)
    {
        Database1Entities3 entities = new Database1Entities3();

        string question = Request["ques"];
        string option_a = Request["a"];
        string option_b = Request["b"];
        string option_c = Request["c"];
        string option_d = Request["d"];
        string correct_option = Request["correct"];

        // Only q.Id is taken from the bound model, and the new text comes from the raw form
        // fields. An unknown id makes Find return null, so the first assignment throws. The entity
        // is tracked, so SaveChanges writes the changed values back.
        var quiz = entities.Quizs.Find(q.Id);
        quiz.Question = question;
        quiz.OptionA = option_a;
        quiz.OptionB = option_b;
        quiz.OptionC = option_c;
        quiz.OptionD = option_d;
        quiz.Correct = correct_option;



        entities.SaveChanges();

        return RedirectToAction("Index");
    }

    public ActionResult Delete(int id)
    {
        Database1Entities3 entities = new Database1Entities3();
        Quiz q = entities.Quizs.Find(id);
        if (q == null)
        {
            return HttpNotFound();
        }
        // Removes and saves in the same context that found the entity, then renders the admin
        // Index view directly instead of redirecting.
        entities.Quizs.Remove(q);
        entities.SaveChanges();
        return View("Index");
    }
    }
}
