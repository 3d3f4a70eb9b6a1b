using System.Windows;
using System.Windows.Controls.Primitives;

namespace ValviZo
{
    public partial class VirtualizingWrapPanel
    {
        protected sealed partial class ContainerRealizer
        {
            /// <summary>
            /// Realizes the container of one item during the measure pass. Items are asked for in
            /// rising order; a gap or the first call starts a new generator session at the item.
            /// The containers realized in this pass lie between backwardContainerIndex and
            /// forwardContainerIndex of the panel's children.
            /// </summary>
            public UIElement GetUIElement(int itemIndex)
            {
                if (this.generatorInstance == null || itemIndex != this.forwardIndex)
                {
                    if (this.generatorInstance != null)
                    {
                        this.generatorInstance.Dispose();
                    }
                    GeneratorPosition position = this.generator.GeneratorPositionFromIndex(itemIndex);
                    // An offset of 0 means the item is already realized at that child index;
                    // otherwise its container goes after the child the position names.
                    int containerIndex = position.Offset == 0 ? position.Index : position.Index + 1;
                    if (this.generatorInstance == null)
                    {
                        this.backwardContainerIndex = containerIndex;
                    }
                    this.forwardContainerIndex = containerIndex;
                    this.generatorInstance = this.generator.StartAt(position, GeneratorDirection.Forward, true);
                }

                bool isNewlyRealized;
                UIElement child = this.generator.GenerateNext(out isNewlyRealized) as UIElement;
                if (child == null)
                {
                    return null;
                }
                if (isNewlyRealized)
                {
                    if (this.forwardContainerIndex >= this.owner.InternalChildren.Count)
                    {
                        this.owner.AddInternalChild(child);
                    }
                    else
                    {
                        this.owner.InsertInternalChild(this.forwardContainerIndex, child);
                    }
                    this.generator.PrepareItemContainer(child);
                }
                this.forwardIndex = itemIndex + 1;
                this.forwardContainerIndex++;
                return child;
            }

            /// <summary>
            /// Removes the containers that this pass did not realize (no longer visible).
            /// </summary>
            public void CleanUpItems()
            {
                var children = this.owner.InternalChildren;
                for (int i = children.Count - 1; i >= 0; i--)
                {
                    if (this.generatorInstance != null && i >= this.backwardContainerIndex && i < this.forwardContainerIndex)
                    {
                        continue;
                    }
                    this.generator.Remove(new GeneratorPosition(i, 0), 1);
                    this.owner.RemoveInternalChildRange(i, 1);
                }
            }
        }
    }
}
