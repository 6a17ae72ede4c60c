/*
 * Lets a logged-in user take a quiz one question per request and records the score.
 * OnActionExecuting only requires Session["uname"], which is set at login. StartQuizC, StartQuizK
 * and StartQuizG keep the question list, current index, correct count and owning action name in
 * session. Each later request scores the answer op against the question just shown, moves forward,
 * and redirects to ShowResult after the last question. ShowResult writes a Result row from those
 * session values and then clears them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using MvcApplication1.Models;

namespace MvcApplication1.Controllers
{
    public class UserController : Controller
    {
        //
        // GET: /User/
        private IUser user;
        public ActionResult Index()
        {
            return View();
        }

        public UserController(IUser user)
        {
            this.user = user;
        }

        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // Only checks that someone is logged in, so any role, admin included, may use these
            // actions.
            if (Session["uname"] == null)
            {
                filterContext.Result = RedirectToAction("Index", "Home");
            }
        }

        public ActionResult StartQuizC(string op)
        {
            // A new quiz starts when nothing is in progress or the session list belongs to another
            // action, including AdminController's preview actions that use the same keys. Starting
            // a quiz does not score op.
            if (Session["index"] == null || !"StartQuizC".Equals(Session["quiz"]))
            {
                Database1Entities3 entities = new Database1Entities3();
                int cat = 1;
                Category[] categories = entities.Categories.Where(x => x.Id.Equals(cat)).ToArray();
                Random rm = new Random();
                int random_category = rm.Next(categories.Length);
                List<Quiz> questions = categories.ElementAt(random_category).Quizs.ToList();
                Session["questions"] = questions;
                Session["index"] = 0;
                Session["quiz"] = "StartQuizC";
                Session["correct"] = 0;
                Session["total"] = questions.Count;
            }
            else
            {
                List<Quiz> questions = (List<Quiz>)Session["questions"];
                // Scores the answer to the question at the current index before moving on, and
                // Correct must match op exactly, including case. Example: with 3 questions
                // answered right, wrong, right, correct becomes 2 and index becomes 3, which sends
                // the user to ShowResult.
                if (questions.ElementAt((int)Session["index"]).Correct.Equals(op))
                    Session["correct"] = ((int)Session["correct"]) + 1;

                Session["index"] = ((int)Session["index"]) + 1;
            }
            List<Quiz> current_questions = (List<Quiz>)Session["questions"];
            int index = (int)Session["index"];
            // Session state is left in place here because ShowResult needs it.
            if (index >= current_questions.Count)
            {
                return RedirectToAction("ShowResult");
            }
            return View(current_questions.ElementAt(index));
        }

        public ViewResult StartQuizCS()
        {
            string cat = "Computer Science";
            // Fetches a single question for the named category through IUser instead of stepping
            // through the session list.
            Quiz q= user.StartQuizCS(cat);
            return View(q);
        }


        public ActionResult StartQuizG(string op)
        {
            // Same flow as StartQuizC, for Category id 3.
            if (Session["index"] == null || !"StartQuizG".Equals(Session["quiz"]))
            {
                Database1Entities3 entities = new Database1Entities3();
                int cat = 3;
                Category[] categories = entities.Categories.Where(x => x.Id.Equals(cat)).ToArray();
                Random rm = new Random();
                int random_category = rm.Next(categories.Length);
                List<Quiz> questions = categories.ElementAt(random_category).Quizs.ToList();
                Session["questions"] = questions;
                Session["index"] = 0;
                Session["quiz"] = "StartQuizG";
                Session["correct"] = 0;
                Session["total"] = questions.Count;
            }
            else
            {
                List<Quiz> questions = (List<Quiz>)Session["questions"];
                if (questions.ElementAt((int)Session["index"]).Correct.Equals(op))
                    Session["correct"] = ((int)Session["correct"]) + 1;

                Session["index"] = ((int)Session["index"]) + 1;
            }
            List<Quiz> current_questions = (List<Quiz>)Session["questions"];
            int index = (int)Session["index"];
            if (index >= current_questions.Count)
            {
                return RedirectToAction("ShowResult");
            }
            return View(current_questions.ElementAt(index));
        }
        public ViewResult StartQuizGs()
        {
            string cat = "General Science";
            Quiz q= user.StartQuizGs(cat);
            return View(q);
        }
        public ActionResult StartQuizK(string op)
        {
            // Same flow as StartQuizC, for Category id 2.
            if (Session["index"] == null || !"StartQuizK".Equals(Session["quiz"]))
            {
                Database1Entities3 entities = new Database1Entities3();
                int cat = 2;
                Category[] categories = entities.Categories.Where(x => x.Id.Equals(cat)).ToArray();
                Random rm = new Random();
                int random_category = rm.Next(categories.Length);
                List<Quiz> questions = categories.ElementAt(random_category).Quizs.ToList();
                Session["questions"] = questions;
                Session["index"] = 0;
                Session["quiz"] = "StartQuizK";
                Session["correct"] = 0;
                Session["total"] = questions.Count;
            }
            else
            {
                List<Quiz> questions = (List<Quiz>)Session["questions"];
                if (questions.ElementAt((int)Session["index"]).Correct.Equals(op))
                    Session["correct"] = ((int)Session["correct"]) + 1;

                Session["index"] = ((int)Session["index"]) + 1;
            }
            List<Quiz> current_questions = (List<Quiz>)Session["questions"];
            int index = (int)Session["index"];
            if (index >= current_questions.Count)
            {
                return RedirectToAction("ShowResult");
            }
            return View(current_questions.ElementAt(index));
        }
        public ViewResult StartQuizGk()
        {
            string cat = "General Knowledge";
            Quiz q = user.StartQuizGk(cat);
            return View(q);

        }

        public ActionResult ShowResult()
        {
            // Handles a refresh or direct visit after a result is saved, because saving removes
            // the questions.
            if (Session["questions"] == null)
            {
                return RedirectToAction("Index");
            }
            //To insert in database
            Database1Entities3 context = new Database1Entities3();
            Result r = new Result();
            r.Username = Session["uname"].ToString();
            // The category name comes from the first question's Category id (1, 2 or 3). An empty
            // list makes ElementAt(0) throw, and any other id leaves Category unset.
            if (((List<Quiz>)Session["questions"]).ElementAt(0).Category == 1)
            {
                r.Category = "Computer Science";
            }
            else if (((List<Quiz>)Session["questions"]).ElementAt(0).Category == 2)
            {
                r.Category = "General Knowledge";
            }
            else if (((List<Quiz>)Session["questions"]).ElementAt(0).Category == 3)
            {
                r.Category = "General Science";
            }
            r.TotalQuestions = (((List<Quiz>)Session["questions"]).Count);
            r.Correct = (int)Session["correct"];
            // The score is simply the number of correct answers.
            r.Score = r.Correct;
            context.Results.Add(r);
            context.SaveChanges();
            // Removes the progress keys but keeps quiz and uname. With index gone, the next start
            // action begins a fresh pass.
            Session.Remove("index");
            Session.Remove("questions");
            Session.Remove("total");
            Session.Remove("correct");
            return View(r);

        }

        public ViewResult QuizDetails()
        {

            return View();
        }


    }
}
