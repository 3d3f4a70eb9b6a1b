/*
 * Draggable page view model whose only addition is its binding manager: a spread binder using page
 * direction and the cover-page flag when the engine can show spreads, else a single-page binder.
 */
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Viewer.Models.BindingManager;
namespace GarbeLia.Core.Viewer.ViewModels.Page
{
    internal class SpreadPageViewModel : DraggablePageViewModel
    {
        public SpreadPageViewModel(IEngine engine, IPageInfo pageInfo)
            : base(engine, pageInfo)
        {
        }

        protected override IBindingManager GetBindingManager()
        {
            return Engine.CanShowSpread ?
                BindingManagerFactory.CreateSpreadPage(Engine.PageDirection, Engine.HasCoverPage) :
                BindingManagerFactory.CreateSinglePage(Engine.PageDirection);
        }
    }
}
