/*
 * Page base that fixes IsVisible at true; subclasses may still override it, as IntroModel does.
 */
namespace CustomBA.Models
{
    public class PageModelAlwaysVisible : PageModel
    {
        public PageModelAlwaysVisible(MainModel parent) : base(parent) { }      

        public override bool IsVisible()
        {
            return true;
        }
    }
}
