/*
 * Re-pagination contract: Reflow takes an optional position, UI scheduler and magnification, all
 * defaulting to null, and reports progress through events.
 */
using System;
using System.Threading.Tasks;

namespace GarbeLia.Core.Ebook.Engine
{
    public interface IReflowable
    {
        bool IsReflowing { get; }

        event EventHandler ReflowStarted;
        event EventHandler ReflowCompleted;

        event EventHandler<PageIndexUpdatedEventArgs> PageIndexUpdated;

        void Reflow(ICharacterIndex index = null , TaskScheduler uiTaskScheduler = null , double ? magnification = null );
    }
}
