/*
 * Public entry point of the site. It shows the home page, registers accounts, logs users in by
 * storing their username in Session["uname"], and answers username checks. Role lookups and
 * password checks go through the injected IUser. The session key set here is what AdminController
 * and UserController test before running their actions.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using MvcApplication1.Models;

namespace MvcApplication1.Controllers
{
    public class HomeController : Controller
    {
        //
        // GET: /Home/
        private IUser user;
        public ActionResult Index()
        {
          return View();
        }

        public HomeController(IUser user)
        {
            this.user = user;
        }
        public ActionResult Register()
        {
            return View();
        }

         [HttpPost]
        public ActionResult Register1()
        {

            UserInfo u = new UserInfo();
            u.FirstName = Request["FirstName"];
            u.LastName = Request["LastName"];
            u.Username = Request["Username"];
            u.Password = Request["Password"];
            u.Status = Request["r1"];
            // An admin registration gets 403 only when the caller is not a logged-in admin and an
            // admin account already exists, so the first admin can register without logging in.
            if (u.Status == "admin" && (Session["uname"] == null || user.Redirect(Session["uname"].ToString()) != "admin")
                && new Database1Entities3().UserInfoes.FirstOrDefault(x => x.Status.Equals("admin")) != null)
            {
                return new HttpStatusCodeResult(403);
            }
            // checkUserName returns 0 for a free name; any other value redisplays the registration
            // form.
            if (user.checkUserName(u.Username) != 0)
            {
                return View("Register");
            }
            
            user.save(u);
            return RedirectToAction("Index");
            
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Redirect(UserInfo info)
        {
            //To redirect to user page or admin page....
            if (ModelState.IsValid)
            {
                // The role is looked up before the password check but used only after Pass
                // succeeds. A role other than "user" or "admin" leads back to Home.
                string who = user.Redirect(info.Username);
                string pass = info.Password;
                bool ok = user.Pass(info.Username, pass);
                if (ok)
                {
                   
                    Session["uname"]=info.Username;
                    if (who == "user")
                    {
                        return RedirectToAction("Index", "User");
                    }
                    else if (who == "admin")
                    {
                        return RedirectToAction("Index", "Admin");
                    }
                    else
                    {
                        return RedirectToAction("Index");
                    }
                }
                return RedirectToAction("Index");
            }
            return View();

        }

        public JsonResult CheckUserName()
        {


            string username = Request["un"];
            int result = user.checkUserName(username);
            // Returns JSON true when checkUserName gives 0 and false otherwise. GET is allowed so
            // the check can be called with a query string.
            if (result == 0)
            {
                return Json(true, JsonRequestBehavior.AllowGet);
            }
            return Json(false, JsonRequestBehavior.AllowGet);
        }
  
    }
}
