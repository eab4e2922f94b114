/*
 * Sample log-on form state: the constructor fills both the user name and the password with fixed
 * text.
 */
namespace DorlaBex.MediaLoader.DesignTimeViewModels
{
    public class LogOnDesignViewModel
    {
        public string UserName { get; set; }
        public string Password { get; set; }

        public LogOnDesignViewModel()
        {
            UserName = "designer@mail.example";
            Password = "PASSWORD_PLACEHOLDER";
        }
    }

}
