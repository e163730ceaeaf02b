/*
 * Renders one layout row as an editable grid of containers, each holding content items and placed
 * by column edges from 0 to 12, and changes the passed-in LayoutRow in place when items or
 * containers are dropped, deleted or resized. Drag starts store a TransferItemSlot or
 * TransferContainer payload in the injected layout editor service, and the drop handlers branch on
 * that service's PayloadType. After a change they usually call RecalculateRow, which prunes empty
 * containers, recomputes the uncovered gaps and raises RowUpdated. Resizing is handed to a
 * JavaScript module imported in OnInitializedAsync, which reports the new edge back through
 * ResizeContainer. Selection highlighting follows the editing service's events, subscribed in
 * OnInitialized and removed in Dispose.
 */
namespace ZenlaNia.Core.ContentManagement.Client.Components.Layouts
{
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.JSInterop;
    using ZenlaNia.Core.ContentManagement.Client.Events;
    using ZenlaNia.Core.ContentManagement.Client.Models;
    using ZenlaNia.Core.ContentManagement.Client.Services;
    using ZenlaNia.Core.ContentManagement.Shared.Components.Content;
    using ZenlaNia.Core.ContentManagement.Shared.Extensions;
    using ZenlaNia.Core.ContentManagement.Shared.Models;
    using ZenlaNia.Core.ContentManagement.Shared.Services;
    using ZenlaNia.Core.ContentManagement.Shared.Services.Render;

    /// <summary>
    /// LayoutRowEditor class for component layout row editor
    /// </summary>
    /// <seealso cref="Microsoft.AspNetCore.Components.ComponentBase" />
    /// <seealso cref="System.IDisposable" />
    public class LayoutRowEditor : ComponentBase, IDisposable
    {
        #region Injected Properties

        /// <summary>
        /// Gets or sets the js runtime.
        /// </summary>
        /// <value>
        /// The js runtime.
        /// </value>
        [Inject]
        private IJSRuntime? _jsRuntime { get; set; }

        /// <summary>
        /// Gets or sets the content slot service.
        /// </summary>
        /// <value>
        /// The content slot service.
        /// </value>
        [Inject]
        private IRenderContentSlotService? _contentSlotService { get; set; }

        /// <summary>
        /// Gets or sets the content management editing service.
        /// </summary>
        /// <value>
        /// The content management editing service.
        /// </value>
        [Inject]
        private ContentManagementEditingService? _contentManagementEditingService { get; set; }

        /// <summary>
        /// Gets or sets the layout editor service.
        /// </summary>
        /// <value>
        /// The layout editor service.
        /// </value>
        [Inject]
        private TraderLayoutEditorService? _layoutEditorService { get; set; }

        #endregion

        #region Parameter Properties

        /// <summary>
        /// Gets or sets the row.
        /// </summary>
        /// <value>
        /// The row.
        /// </value>
        [Parameter]
        public LayoutRow Row { get; set; } = default!;

        /// <summary>
        /// Gets or sets the open content slot.
        /// </summary>
        /// <value>
        /// The open content slot.
        /// </value>
        [Parameter]
        public EventHandler<EditContentSlot>? OpenContentSlot { get; set; }

        /// <summary>
        /// Gets or sets the row updated.
        /// </summary>
        /// <value>
        /// The row updated.
        /// </value>
        [Parameter]
        public EventHandler RowUpdated { get; set; } = default!;

        /// <summary>
        /// Gets or sets the on row start drag.
        /// </summary>
        /// <value>
        /// The on row start drag.
        /// </value>
        [Parameter]
        public EventHandler<LayoutRow> OnRowStartDrag { get; set; } = default!;

        #endregion

        #region Properties

        /// <summary>
        /// Extra CSS class for the ghost row's drop area; it is only read when rendering a shadow
        /// row. HandleDragEnter sets it for LibraryComponent payloads, and drag leave and the
        /// container, shadow and shadow-row drop handlers reset it to empty.
        /// </summary>
        private string _class { get; set; } = "";
        /// <summary>
        /// Id of the container or item being edited, copied from each EditingContextChanged event;
        /// rendering adds editor-active to the container or item whose Id equals it.
        /// </summary>
        private String _activeKey = "";

        /// <summary>
        /// Column ranges of the row not covered by any container, rebuilt by
        /// CalculateShadowContainers; each is rendered as a drop target that creates a new
        /// container spanning exactly that range.
        /// </summary>
        List<ShadowContainer> _shadowContainers = new();

        /// <summary>
        /// _handle captures the editor-row__bar element, _resizer the editor-row__resizer element
        /// and _row the container element; all three are handed to the JavaScript resize function
        /// and stay null for a shadow row, where those elements are not rendered.
        /// </summary>
        private ElementReference? _handle;
        private ElementReference? _resizer;
        private ElementReference? _row;

        /// <summary>
        /// Module reference from the import in OnInitializedAsync; it is assigned only once that
        /// import completes, and StartResize and Dispose both go through it.
        /// </summary>
        private IJSObjectReference _reference = default!;
        #endregion

        #region Rendering

        /// <summary>
        /// The scoped style attribute of this component.
        /// </summary>
        private const string CssScope = "b-b6z57s4920";

        /// <summary>
        /// The drag handle icon markup.
        /// </summary>
        private const string DragIconMarkup =
            "<img height=\"16\" width=\"16\" src=\"/_content/ZenlaNia.Core.ContentManagement.Client/icons/drag.svg\" b-b6z57s4920>";

        /// <summary>
        /// The delete icon markup.
        /// </summary>
        private const string TrashIconMarkup =
            "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"24\" height=\"24\" viewBox=\"0 0 24 24\" fill=\"none\" stroke=\"currentColor\" stroke-width=\"2\" stroke-linecap=\"round\" stroke-linejoin=\"round\" class=\"feather feather-trash\" b-b6z57s4920><polyline points=\"3 6 5 6 21 6\" b-b6z57s4920></polyline><path d=\"M19 6v14a2 2 0 0 1-2 2H7a2 2 0 0 1-2-2V6m3 0V4a2 2 0 0 1 2-2h4a2 2 0 0 1 2 2v2\" b-b6z57s4920></path></svg>";

        /// <summary>
        /// Builds the render tree of the row editor.
        /// </summary>
        /// <param name="builder">The builder.</param>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Every element carries the scope attribute so the component's scoped styles apply to
            // it; the outer div holds either the ghost layout or the real row layout.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "editor-row");
            builder.AddAttribute(2, CssScope);

            // A shadow row is a placeholder row; it renders only an inert handle pair and one drop
            // area instead of containers.
            if (Row.IsShadow)
            {
                // Ghost row waiting for its first container
                builder.AddMarkupContent(3, "<div class=\"editor-row__handle editor-row__handle--ghost\" b-b6z57s4920></div>");
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "editor-row__container editor-row__container--ghost  " + _class);
                // Drops on the ghost area go to the first shadow gap; for a row with no containers
                // CalculateShadowContainers makes that the single 0 to 12 gap, so the new
                // container spans the whole row.
                builder.AddAttribute(6, "ondrop", EventCallback.Factory.Create<DragEventArgs>(this, () => HandleDropShadowContainer(_shadowContainers.First())));
                builder.AddAttribute(7, "ondragenter", EventCallback.Factory.Create<DragEventArgs>(this, HandleDragEnter));
                builder.AddAttribute(8, "ondragleave", EventCallback.Factory.Create<DragEventArgs>(this, HandleDragLeave));
                // Inline browser handler that cancels dragover; in HTML drag and drop a target
                // that does not cancel dragover never receives a drop event.
                builder.AddAttribute(9, "ondragover", "event.preventDefault();");
                builder.AddAttribute(10, CssScope);
                builder.CloseElement();
                builder.AddMarkupContent(11, "<div class=\"editor-row__handle editor-row__handle--right editor-row__handle--ghost\" b-b6z57s4920></div>");
            }
            else
            {
                // Left drag handle
                builder.OpenElement(20, "div");
                builder.AddAttribute(21, "class", "editor-row__handle");
                builder.AddAttribute(22, "draggable", "true");
                // Mouse down on the handle raises OnRowStartDrag for this row; default and
                // propagation are suppressed so the press neither starts a text selection nor
                // reaches handlers of enclosing elements.
                builder.AddAttribute(23, "onmousedown", EventCallback.Factory.Create<MouseEventArgs>(this, OnStartDragRow));
                builder.AddEventPreventDefaultAttribute(24, "onmousedown", true);
                builder.AddEventStopPropagationAttribute(25, "onmousedown", true);
                builder.AddAttribute(26, CssScope);
                builder.AddMarkupContent(27, DragIconMarkup);
                builder.CloseElement();

                builder.OpenElement(30, "div");
                builder.AddAttribute(31, "class", "editor-row__container");
                builder.AddAttribute(32, CssScope);
                // This element's reference becomes _row, the element passed to the resize script
                // along with the bar and resizer.
                builder.AddElementReferenceCapture(33, value => _row = value);

                builder.OpenElement(34, "div");
                builder.AddAttribute(35, "class", "editor-row__row");
                builder.AddAttribute(36, CssScope);

                // Containers are iterated in the start-sorted order left by
                // CalculateShadowContainers, but their screen position comes only from the
                // grid-column style.
                foreach (LayoutContainer container in Row.Containers)
                {
                    builder.OpenElement(40, "div");
                    builder.AddAttribute(41, "class", "editor-container " + (_activeKey == container.Id ? "editor-active" : ""));
                    // Container edges are zero-based while CSS grid lines start at 1, hence the
                    // +1; a container spanning edges 0 to 6 becomes grid-column 1 / 7 and fills
                    // the first six columns.
                    builder.AddAttribute(42, "style", $"grid-row: 1;  grid-column-start: {container.GridColumnStart + 1}; grid-column-end: {container.GridColumnEnd + 1};");
                    // Each lambda captures the loop's own container, so a drop is applied to the
                    // container under the pointer.
                    builder.AddAttribute(43, "ondrop", EventCallback.Factory.Create<DragEventArgs>(this, () => HandleDropContainer(container)));
                    builder.AddAttribute(44, "ondragenter", EventCallback.Factory.Create<DragEventArgs>(this, HandleDragEnter));
                    builder.AddAttribute(45, "ondragleave", EventCallback.Factory.Create<DragEventArgs>(this, HandleDragLeave));
                    // Click selection is stopped here so it does not bubble to outer editors; item
                    // clicks stop earlier, so selecting an item does not also select its
                    // container.
                    builder.AddAttribute(46, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleEditContainer(container)));
                    builder.AddEventStopPropagationAttribute(47, "onclick", true);
                    builder.AddAttribute(48, "ondragover", "event.preventDefault();");
                    builder.AddAttribute(49, "draggable", "true");
                    // ondrag fires repeatedly while dragging, so the TransferContainer payload is
                    // set again on each event.
                    builder.AddAttribute(50, "ondrag", EventCallback.Factory.Create<DragEventArgs>(this, () => OnStartContainerDrag(container)));
                    builder.AddEventStopPropagationAttribute(51, "ondrag", true);
                    builder.AddAttribute(52, CssScope);

                    // Left resizer
                    builder.OpenElement(53, "div");
                    builder.AddAttribute(54, "class", "editor-container__resizer");
                    // The left resizer moves the container's start edge; ResizeFromLeft passes
                    // false as the side to StartResize.
                    builder.AddAttribute(55, "onmousedown", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs events) => ResizeFromLeft(events, container)));
                    builder.AddEventPreventDefaultAttribute(56, "onmousedown", true);
                    builder.AddEventStopPropagationAttribute(57, "onmousedown", true);
                    builder.AddAttribute(58, CssScope);
                    builder.CloseElement();

                    builder.OpenElement(60, "div");
                    builder.AddAttribute(61, "class", "editor-container__items");
                    builder.AddAttribute(62, CssScope);

                    foreach (Item item in container.Items)
                    {
                        // A fresh holder is created for each item on each render; the same
                        // instance goes to the ContentSlot and to the click handler, so
                        // HandleEditItem hands the editor the holder that this render's slot
                        // received.
                        ContentSlotHolder holder = new();

                        builder.OpenElement(70, "div");
                        builder.AddAttribute(71, "class", "layout-item " + (_activeKey == item.Id ? "editor-active" : ""));
                        builder.AddAttribute(72, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleEditItem(item, holder)));
                        builder.AddEventStopPropagationAttribute(73, "onclick", true);
                        builder.AddAttribute(74, "ondrag", EventCallback.Factory.Create<DragEventArgs>(this, () => OnStartItemDrag(item, container)));
                        // A drop whose offset from the item's left edge exceeds 60 counts as after
                        // the item, otherwise as before it; HandleDropItem turns this into an
                        // insertion index.
                        builder.AddAttribute(75, "ondrop", EventCallback.Factory.Create<DragEventArgs>(this, (DragEventArgs args) => HandleDropItem(item, container, args.OffsetX > 60d)));
                        // Stopping the item's ondrag keeps the container's own ondrag from
                        // replacing the TransferItemSlot payload with a TransferContainer.
                        builder.AddEventStopPropagationAttribute(76, "ondrag", true);
                        builder.AddAttribute(77, "draggable", "true");
                        builder.AddAttribute(78, CssScope);

                        builder.OpenElement(79, "div");
                        builder.AddAttribute(80, "class", "layout-item__inner");
                        builder.AddAttribute(81, CssScope);
                        // Each item renders through a ContentSlot in preview mode, keyed by the
                        // item's Id and given its Native flag and Scope.
                        builder.OpenComponent<ContentSlot>(82);
                        builder.AddAttribute(83, "Holder", holder);
                        builder.AddAttribute(84, "Native", item.Native);
                        builder.AddAttribute(85, "Scope", item.Scope);
                        builder.AddAttribute(86, "Key", item.Id);
                        builder.AddAttribute(87, "Preview", true);
                        builder.CloseComponent();
                        builder.CloseElement();

                        builder.OpenElement(88, "div");
                        builder.AddAttribute(89, "class", "layout-tools__options");
                        // Clicks on the tool strip stop here so pressing delete does not also
                        // select the item through its onclick.
                        builder.AddEventStopPropagationAttribute(90, "onclick", true);
                        builder.AddAttribute(91, CssScope);
                        builder.OpenElement(92, "button");
                        builder.AddAttribute(93, "class", "layout-tools__option");
                        builder.AddAttribute(94, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteItem(item)));
                        builder.AddAttribute(95, CssScope);
                        builder.AddMarkupContent(96, TrashIconMarkup);
                        builder.CloseElement();
                        builder.CloseElement();

                        // Status tag of the item
                        string? tagClass = null;
                        string? tagText = null;
                        // The tag conditions are checked in order against local time: an ended
                        // item shows ENDED even if it has groups, and GROUPS appears only for
                        // items that are neither ended nor pending.
                        if (item.End < DateTime.Now)
                        {
                            tagClass = "layout-item__tag layout-item--warning";
                            tagText = "ENDED";
                        }
                        else if (item.Start > DateTime.Now)
                        {
                            tagClass = "layout-item__tag layout-item--info";
                            tagText = "PENDING";
                        }
                        else if (item.Groups.Any())
                        {
                            tagClass = "layout-item__tag layout-item--info";
                            tagText = "GROUPS";
                        }

                        if (tagText != null)
                        {
                            // Copied into a non-nullable local that the ChildContent fragment
                            // captures.
                            string text = tagText;
                            builder.OpenElement(97, "div");
                            builder.AddAttribute(98, "class", tagClass);
                            builder.AddAttribute(99, CssScope);
                            builder.OpenComponent<VelvodorText>(100);
                            builder.AddAttribute(101, "Typography", Typography.Label);
                            // The child fragment gets its own builder, so its sequence numbering
                            // restarts at 0.
                            builder.AddAttribute(102, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
                            builder.CloseComponent();
                            builder.CloseElement();
                        }

                        builder.CloseElement();
                    }

                    builder.CloseElement();

                    // Right resizer
                    builder.OpenElement(110, "div");
                    builder.AddAttribute(111, "class", "editor-container__resizer");
                    // The right resizer moves the container's end edge; ResizeFromRight passes
                    // true as the side to StartResize.
                    builder.AddAttribute(112, "onmousedown", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs events) => ResizeFromRight(events, container)));
                    builder.AddEventPreventDefaultAttribute(113, "onmousedown", true);
                    builder.AddEventStopPropagationAttribute(114, "onmousedown", true);
                    builder.AddAttribute(115, CssScope);
                    builder.CloseElement();

                    builder.OpenElement(116, "div");
                    builder.AddAttribute(117, "class", "layout-tools__options");
                    builder.AddEventStopPropagationAttribute(118, "onclick", true);
                    builder.AddAttribute(119, CssScope);
                    builder.OpenElement(120, "button");
                    builder.AddAttribute(121, "class", "layout-tools__option");
                    builder.AddAttribute(122, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteContainer(container)));
                    builder.AddAttribute(123, CssScope);
                    builder.AddMarkupContent(124, TrashIconMarkup);
                    builder.CloseElement();
                    builder.CloseElement();

                    builder.CloseElement();
                }

                // Gaps are rendered after the containers in the same grid row, using the same +1
                // edge mapping, and accept drops through HandleDropShadowContainer.
                foreach (ShadowContainer shadowContainer in _shadowContainers)
                {
                    builder.OpenElement(130, "div");
                    builder.AddAttribute(131, "class", "editor-container__shadow");
                    builder.AddAttribute(132, "style", $"grid-row: 1; grid-column-start: {shadowContainer.StartEdge + 1}; grid-column-end: {shadowContainer.EndEdge + 1};");
                    builder.AddAttribute(133, "ondragover", "event.preventDefault();");
                    builder.AddAttribute(134, "ondrop", EventCallback.Factory.Create<DragEventArgs>(this, () => HandleDropShadowContainer(shadowContainer)));
                    builder.AddAttribute(135, CssScope);
                    builder.CloseElement();
                }

                builder.CloseElement();

                // These two elements are rendered empty; their references go to the resize script.
                builder.OpenElement(140, "div");
                builder.AddAttribute(141, "class", "editor-row__resizer");
                builder.AddAttribute(142, CssScope);
                builder.AddElementReferenceCapture(143, value => _resizer = value);
                builder.CloseElement();

                builder.OpenElement(144, "div");
                builder.AddAttribute(145, "class", "editor-row__bar");
                builder.AddAttribute(146, CssScope);
                builder.AddElementReferenceCapture(147, value => _handle = value);
                builder.CloseElement();

                builder.CloseElement();

                // Right drag handle
                builder.OpenElement(150, "div");
                // Same behaviour as the left handle, placed on the right side of the row.
                builder.AddAttribute(151, "class", "editor-row__handle editor-row__handle--right");
                builder.AddAttribute(152, "draggable", "true");
                builder.AddAttribute(153, "onmousedown", EventCallback.Factory.Create<MouseEventArgs>(this, OnStartDragRow));
                builder.AddEventPreventDefaultAttribute(154, "onmousedown", true);
                builder.AddEventStopPropagationAttribute(155, "onmousedown", true);
                builder.AddAttribute(156, CssScope);
                builder.AddMarkupContent(157, DragIconMarkup);
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        #endregion

        /// <summary>
        /// Called when [initialized].
        /// </summary>
        protected override void OnInitialized()
        {
            // The service keeps these handlers until Dispose removes them; without that it would
            // keep calling StateHasChanged on a disposed component.
            _contentManagementEditingService!.KeyUpdated += KeyUpdated;
            _contentManagementEditingService.EditingContextChanged += EditingContextChanged;
            base.OnInitialized();
        }

        /// <summary>
        /// Editings the context changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ActiveEditingContext"/> instance containing the event data.</param>
        private void EditingContextChanged(object? sender, ActiveEditingContext e)
        {
            // The event may come from any editor, this component's own HandleEditItem and
            // HandleEditContainer included; the key decides which element is highlighted on the
            // re-render.
            _activeKey = e.Key;
            StateHasChanged();
        }

        /// <summary>
        /// Keys the updated.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="string"/> instance containing the event data.</param>
        private void KeyUpdated(object? sender, string e)
        {
            // Re-renders only when the updated key is the Id of an item in one of this row's
            // containers; container Ids are not checked.
            if (Row.Containers.Any(c => c.Items.Any(i => i.Id == e)))
            {
                StateHasChanged();
            }
        }

        /// <summary>
        /// Called when [parameters set].
        /// </summary>
        protected override void OnParametersSet()
        {
            // Runs each time the parent supplies parameters, so the container order and gap list
            // match the current Row before it renders.
            CalculateShadowContainers();
            base.OnParametersSet();
        }

        /// <summary>
        /// Resizes the container.
        /// </summary>
        /// <param name="gridEdge">The grid edge.</param>
        /// <param name="index">The index.</param>
        /// <param name="resizingRight">If resizing right, true, else false</param>
        [JSInvokable]
        public async void ResizeContainer(byte gridEdge, byte index, bool? resizingRight)
        {
            // Called from the resize script through the DotNetObjectReference made in StartResize;
            // index is the container's position at the time the resize started and gridEdge is the
            // new edge.
            LayoutContainer container = Row.Containers[index];
            // Only an explicit true moves the end edge; false and null both move the start edge.
            if (resizingRight == true)
            {
                // Resizing Width
                container.GridColumnEnd = gridEdge;
            }
            else
            {
                // Resizing Position
                container.GridColumnStart = gridEdge;
            }

            // Re-sorts and recomputes the gaps: with containers 0 to 4 and 6 to 12, moving the
            // first end edge to 6 removes the 4 to 6 gap and leaves none.
            RecalculateRow();
            _contentManagementEditingService!.ContentUpdateEvent.Invoke(this, new ContentUpdateEvent { Id = container.Id, Message = "Resized container."
});
            // A call from JavaScript is not a Blazor UI event, so no re-render happens unless
            // requested here.
            StateHasChanged();
        }

        /// <summary>
        /// Calculates the shadow containers.
        /// </summary>
        private void CalculateShadowContainers()
        {
            // Sorting by start edge is required because the gap scan below compares each container
            // only with its predecessor; the row's list is replaced with a new sorted list.
            Row.Containers = Row.Containers.OrderBy(r => r.GridColumnStart).ToList();
            _shadowContainers.Clear();

            if (!Row.Containers.Any())
            {
                // An empty row becomes one gap covering all edges from 0 to 12.
                _shadowContainers.Add(new ShadowContainer(0, 12));
            }
            else
            {
                LayoutContainer? previousContainer = null;
                foreach (LayoutContainer container in Row.Containers)
                {
                    // A container starting at edge 0 can never leave a gap before it.
                    if (container.GridColumnStart > 0)
                    {
                        // A gap is added before the first container when it starts after 0, and
                        // between neighbours whose edges do not touch; with containers 2 to 5 and
                        // 5 to 8 this adds 0 to 2 only, since 5 equals 5.
                        if (previousContainer == null || previousContainer.GridColumnEnd != container.GridColumnStart)
                        {
                            _shadowContainers.Add(new ShadowContainer(previousContainer?.GridColumnEnd ?? 0, container.GridColumnStart));
                        }
                    }

                    previousContainer = container;

                    // After the last container a trailing gap fills up to edge 12; in the 2 to 5,
                    // 5 to 8 example this adds 8 to 12, giving gaps [0 to 2, 8 to 12].
                    if (Row.Containers.Last() == container && container.GridColumnEnd != 12)
                    {
                        _shadowContainers.Add(new ShadowContainer(container.GridColumnEnd, 12));
                    }
                }
            }
        }

        /// <summary>
        /// Called when a row drag starts.
        /// </summary>
        private void OnStartDragRow()
        {
            // OnRowStartDrag is invoked without a null check, so the parent has to supply it.
            OnRowStartDrag.Invoke(this, Row);
        }

        /// <summary>
        /// Resizes from left.
        /// </summary>
        /// <param name="eventArgs">The event args.</param>
        /// <param name="container">The container.</param>
        private void ResizeFromLeft(MouseEventArgs eventArgs, LayoutContainer container)
        {
            // Moves the start edge, so the side flag is false.
            StartResize(container, false);
        }

        /// <summary>
        /// Resizes from right.
        /// </summary>
        /// <param name="eventArgs">The event args.</param>
        /// <param name="container">The container.</param>
        private void ResizeFromRight(MouseEventArgs eventArgs, LayoutContainer container)
        {
            // Moves the end edge, so the side flag is true.
            StartResize(container, true);
        }

        /// <summary>
        /// Handles the edit item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="holder">The holder.</param>
        private void HandleEditItem(Item item, ContentSlotHolder holder)
        {
            // The item is put on the holder before the event is raised, so the editor receiving
            // the holder as its context sees the clicked item; Key makes the item the highlighted
            // element.
            holder.Item = item;
            _contentManagementEditingService!.EditingContextChanged.Invoke(this, new ActiveEditingContext
            {
                Context = holder,
                EditingContext = Shared.Events.EditorType.ContentSlotHolder, Key = item.Id,
            });
        }

        /// <summary>
        /// Handles the edit container.
        /// </summary>
        /// <param name="container">The container.</param>
        private void HandleEditContainer(LayoutContainer container)
        {
            // Container selection uses the container itself as context and its Id as key, so the
            // container gets the editor-active class.
            _contentManagementEditingService!.EditingContextChanged.Invoke(this, new ActiveEditingContext
            {
                Context = container,
                EditingContext = Shared.Events.EditorType.Component,
                Key = container.Id,
            });
        }

        /// <summary>
        /// Deletes the item.
        /// </summary>
        /// <param name="item">The item.</param>
        private void DeleteItem(Item item)
        {
            // Removal is by Id across every container of the row, so the item is removed wherever
            // it sits in this row.
            foreach (LayoutContainer? container in Row.Containers)
            {
                container.Items.RemoveAll(i => i.Id == item.Id);
            }

            // Closes the content-slot and component editors keyed by the deleted item's Id;
            // nothing is raised when no handler is attached to the close event.
            _contentManagementEditingService!.CloseEditorsEvent?.Invoke(this,
                                                                       new Shared.Events.CloseEditorsEvent
                                                                       (false,
                                                                        new List<Shared.Events.EditorEvent>
                                                                        {
                                                                            new(Shared.Events.EditorType.ContentSlot, item.Id),
                                                                            new(Shared.Events.EditorType.Component, item.Id),
                                                                        }));
            _contentManagementEditingService!.ContentUpdateEvent.Invoke(this, new ContentUpdateEvent
            {
                Id = item.Id,
                Message = "Deleted item."
            });
            // A container left without items is pruned here, and its span becomes a gap: deleting
            // the only item of a 0 to 6 container leaves a 0 to 6 shadow.
            RecalculateRow();
        }

        /// <summary>
        /// Deletes the container.
        /// </summary>
        /// <param name="container">The container.</param>
        private void DeleteContainer(LayoutContainer container)
        {
            // Removal is by reference; the removed container object still holds its items, which
            // are used below to close their editors.
            Row.Containers.RemoveAll(c => c == container);
            List<Shared.Events.EditorEvent> closeEditorEvents = new();
            closeEditorEvents.Add(new Shared.Events.EditorEvent(Shared.Events.EditorType.Container, container.Id));
            // The close request lists the container's editor followed by one content-slot editor
            // per item it held.
            closeEditorEvents.AddRange(container.Items.Select(i => new Shared.Events.EditorEvent(Shared.Events.EditorType.ContentSlot, i.Id)));
            _contentManagementEditingService!.CloseEditorsEvent?.Invoke(
                                                                       this,
                                                                       new Shared.Events.CloseEditorsEvent(false, closeEditorEvents));
            _contentManagementEditingService!.ContentUpdateEvent.Invoke(this, new ContentUpdateEvent
            {
                Id = container.Id,
                Message = "Deleted container."
            });
            // Recomputes the gaps so the freed span becomes a drop target and notifies the parent.
            RecalculateRow();
        }

        /// <summary>
        /// Starts the resize.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="isRight">if set to <c>true</c> [is right].</param>
        private void StartResize(LayoutContainer container, bool isRight)
        {
            // The resize limits are the end of the previous container and the start of the next,
            // defaulting to 0 and 12 at the row ends; this relies on the start-sorted order. With
            // containers 0 to 4, 6 to 9 and 10 to 12, resizing the middle one passes 4 and 10.
            int prevGrid = 0;
            int nextGrid = 12;
            int index = Row.Containers.IndexOf(container);

            if (index != 0)
            {
                prevGrid = Row.Containers[index - 1].GridColumnEnd;
            }

            if (index != Row.Containers.Count - 1)
            {
                nextGrid = Row.Containers[index + 1].GridColumnStart;
            }

            // Sends the three element references, the limits, the current edges, a reference back
            // to this component, the container index and the side; the index is what
            // ResizeContainer later uses to find the container.
            _reference.InvokeVoidAsync("startContainerResize",
                                       _handle,
                                       _resizer,
                                       _row,
                                       prevGrid,
                                       nextGrid,
                                       container.GridColumnStart,
                                       container.GridColumnEnd,
                                       DotNetObjectReference.Create(this),
                                       Row.Containers.IndexOf(container),
                                       isRight
            );
        }

        /// <summary>
        /// Recalculates the row.
        /// </summary>
        private void RecalculateRow()
        {
            // Containers with no items are removed here, which is why a newly created container
            // must receive an item before this runs.
            Row.Containers.RemoveAll(c => !c.Items.Any());
            CalculateShadowContainers();
            // RowUpdated is invoked without a null check, so the parent has to supply it.
            RowUpdated.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called when [initialized asynchronous].
        /// </summary>
        /// <returns></returns>
        protected override async Task OnInitializedAsync()
        {
            // Loads the component's JavaScript module through the standard dynamic import; the
            // returned reference is what StartResize uses.
            _reference = await _jsRuntime!.InvokeAsync<IJSObjectReference>(
                                                                          "import",
                                                                          "./_content/ZenlaNia.Core.ContentManagement.Client/Components/Layouts/LayoutRowEditor.razor.js"
                                                                         );
            // Prunes empty containers from the incoming row, recomputes the gaps and raises
            // RowUpdated once at start.
            RecalculateRow();
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Handles the drop shadow row.
        /// </summary>
        private void HandleDropShadowRow()
        {
            // Fills a shadow row with a full-width 0 to 12 container holding one item of the
            // dragged library component's scope; it acts only for LibraryComponent payloads and
            // only while the row is a shadow.
            _class = "";
            if (_layoutEditorService!.PayloadType == typeof(LibraryComponent))
            {
                LibraryComponent? libraryComponent = _layoutEditorService.GetPayload() as LibraryComponent;
                if (Row.IsShadow)
                {
                    Row.Containers.Add(new LayoutContainer
                    {
                        GridColumnStart = 0,
                        GridColumnEnd = 12,
                        Items = new List<Item>
                        {
                            new()
                            {
                                Scope = libraryComponent!.Scope
                            }
                        }
                    });
                    Row.IsShadow = false;
                    RecalculateRow();
                    StateHasChanged();
                }
            }
        }

        /// <summary>
        /// Handles the drop item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="container">The container.</param>
        /// <param name="wasRight">if set to <c>true</c> [was right].</param>
        private void HandleDropItem(Item item, LayoutContainer container, bool wasRight)
        {
            // Only item transfers are handled here; other payloads such as library components are
            // left to the container's own drop handler, which the event reaches by bubbling since
            // no stop-propagation is set on item drops.
            if (_layoutEditorService!.PayloadType == typeof(TransferItemSlot))
            {
                // A transfer of some sort needs to be done
                TransferItemSlot transfer = (_layoutEditorService.GetPayload() as TransferItemSlot)!;
                // The same container as the source means a reorder rather than a move.
                if (transfer.PreviousContainer == container)
                {
                    // Reorder within the container

                    int newIndex = container.Items.IndexOf(item) + (wasRight ? 1 : 0);

                    int previousIndex = container.Items.IndexOf(transfer.Item);

                    // Dropping an item on itself or at its current position returns without
                    // raising an event or recalculating.
                    if (newIndex == previousIndex || item == transfer.Item)
                    {
                        return;
                    }

                    container.Items.Move(previousIndex, newIndex);
                    _contentManagementEditingService!.ContentUpdateEvent.Invoke(this, new ContentUpdateEvent
                    {
                        Id = item.Id,
                        Message = $"Reorder Item from index {previousIndex} to {newIndex}.",
                    });
                    RecalculateRow();
                }
                else
                {
                    // Transfer item container
                    int newIndex = container.Items.IndexOf(item) + (wasRight ? 1 : 0);
                    transfer.PreviousContainer.Items.Remove(transfer.Item);
                    container.Items.Insert(newIndex, transfer.Item);
                    // The update event carries the Id of the item dropped onto, not of the moved
                    // item.
                    _contentManagementEditingService!.ContentUpdateEvent.Invoke(this, new ContentUpdateEvent
                    {
                        Id = item.Id,
                        Message = "Move item from container to another container."
                    });
                    // A source container in this row that the move left empty is pruned here.
                    RecalculateRow();
                }
            }
        }

        /// <summary>
        /// Handles the drop container.
        /// </summary>
        /// <param name="container">The container.</param>
        private void HandleDropContainer(LayoutContainer container)
        {
            _class = "";

            // A library component becomes a new item with the component's Scope at the end of the
            // container; Last() is that new item, whose Id the update event reports.
            if (_layoutEditorService!.PayloadType == typeof(LibraryComponent))
            {
                // Dropping Container onto a container.
                LibraryComponent? libraryComponent = _layoutEditorService.GetPayload() as LibraryComponent;
                container.Items.Add(new Item
                {
                    Scope = libraryComponent!.Scope
                });

                _contentManagementEditingService!.ContentUpdateEvent.Invoke(this, new ContentUpdateEvent
                {
                    Id = container.Items.Last().Id,
                    Message = $"Added {libraryComponent.Name} to container."
                });
                RecalculateRow();
                return;
            }

            // IsAssignableFrom matches any payload type implementing ILayoutComponent; these
            // become Native items whose Scope is the component's FullName.
            if (typeof(ILayoutComponent).IsAssignableFrom(_layoutEditorService.PayloadType))
            {
                ILayoutComponent? layoutComponent = _layoutEditorService.GetPayload() as ILayoutComponent;
                container.Items.Add(new Item
                {
                    Scope = layoutComponent!.FullName,
                    Native = true
                });

                _contentManagementEditingService!.ContentUpdateEvent.Invoke(this, new ContentUpdateEvent
                {
                    Id = container.Items.Last().Id,
                    Message = $"Added {layoutComponent.Name} to container."
                });
                RecalculateRow();

                return;
            }

            // An item dropped on its own container is ignored; otherwise it moves from its source
            // to the end of this container.
            if (_layoutEditorService.PayloadType == typeof(TransferItemSlot))
            {
                TransferItemSlot? transfer = (_layoutEditorService.GetPayload() as TransferItemSlot)!;
                if (container == transfer.PreviousContainer)
                {
                    return;
                }

                transfer.PreviousContainer.Items.Remove(transfer.Item);
                container.Items.Add(transfer.Item);

                _contentManagementEditingService!.ContentUpdateEvent.Invoke(this, new ContentUpdateEvent
                {
                    Id = transfer.Item.Id,
                    Message = $"Transferred {transfer.Item.Name} from one container to another."
                });
                RecalculateRow();
                return;
            }

            // Swaps the two containers' edges and list slots, possibly across rows: with this
            // container at 0 to 6 and the dragged one at 6 to 12, this one takes 6 to 12, the
            // dragged one 0 to 6, and each goes into the other's position in its row's list.
            if (_layoutEditorService.PayloadType == typeof(TransferContainer))
            {
                // Rearrange containers

                TransferContainer? transfer = (_layoutEditorService.GetPayload() as TransferContainer)!;

                byte oldValueStart = container.GridColumnStart;
                byte oldValueEnd = container.GridColumnEnd;

                container.GridColumnStart = transfer.TransferringContainer.GridColumnStart;
                container.GridColumnEnd = transfer.TransferringContainer.GridColumnEnd;
                transfer.TransferringContainer.GridColumnStart = oldValueStart;
                transfer.TransferringContainer.GridColumnEnd = oldValueEnd;

                int index1 = Row.Containers.IndexOf(container);
                int index2 = transfer.TransferringRow.Containers.IndexOf(transfer.TransferringContainer);
                Row.Containers[index1] = transfer.TransferringContainer;
                transfer.TransferringRow.Containers[index2] = container;
                _contentManagementEditingService!.ContentUpdateEvent.Invoke(this, new ContentUpdateEvent
                {
                    Id = container.Id,
                    Message = "Swapped containers."
                });
                // Only this row is recalculated; the dragged container's row is not recalculated
                // here.
                RecalculateRow();
            }
        }

        /// <summary>
        /// Handles the drop shadow container.
        /// </summary>
        /// <param name="container">The container.</param>
        private void HandleDropShadowContainer(ShadowContainer container)
        {
            // The accepted payloads are the same four kinds HandleDropContainer handles; a null
            // payload type fails all four tests because IsAssignableFrom returns false for null.
            _class = "";
            if (_layoutEditorService!.PayloadType == typeof(LibraryComponent) ||
                _layoutEditorService.PayloadType == typeof(TransferItemSlot) ||
                _layoutEditorService.PayloadType == typeof(TransferContainer) ||
                typeof(ILayoutComponent).IsAssignableFrom(_layoutEditorService.PayloadType))
            {
                // Dropping Container onto a container.
                LayoutContainer c = new()
                {
                    GridColumnStart = container.StartEdge,
                    GridColumnEnd = container.EndEdge,
                    Items = new List<Item>()
                };
                Row.Containers.Add(c);
                // Any accepted drop turns a shadow row into a real row.
                Row.IsShadow = false;
                _contentManagementEditingService!.ContentUpdateEvent.Invoke(this, new ContentUpdateEvent
                {
                    Id = c.Id,
                    Message = "Created container."
                });
                // Filling goes through the normal container drop logic, which runs RecalculateRow
                // only after adding content; recalculating first would prune the still-empty
                // container.
                HandleDropContainer(c);
            }
        }

        /// <summary>
        /// Handles the start drag.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="container">The container.</param>
        private void OnStartItemDrag(Item item, LayoutContainer container)
        {
            // Runs on each ondrag event, so the payload describes the item and the container it is
            // leaving.
            _layoutEditorService!.SetPayload(new TransferItemSlot(item, container));
        }

        /// <summary>
        /// Handles the start drag.
        /// </summary>
        /// <param name="container">The container.</param>
        private void OnStartContainerDrag(LayoutContainer container)
        {
            // The payload carries the row too, so a drop target can put the target container into
            // the source row's list during a swap.
            _layoutEditorService!.SetPayload(new TransferContainer(container, Row));
        }

        /// <summary>
        /// Handles the drag enter.
        /// </summary>
        private void HandleDragEnter()
        {
            // Nothing is being dragged through the service, so no highlight is applied.
            if (_layoutEditorService!.PayloadType == null)
            {
                return;
            }

            // Only library components highlight the drop area, and the class is only used on a
            // shadow row's ghost area.
            if (_layoutEditorService.PayloadType == typeof(LibraryComponent))
            {
                _class = "editor-row__container--droppable";
            }
        }

        /// <summary>
        /// Handles the drag leave.
        /// </summary>
        private void HandleDragLeave()
        {
            // Clears the highlight whatever the payload type.
            _class = "";
        }

        #region Dispose Handling

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            // Removes the handlers added in OnInitialized; the null-conditional on the module
            // covers disposal before the import in OnInitializedAsync has finished.
            _contentManagementEditingService!.KeyUpdated -= KeyUpdated;
            _contentManagementEditingService.EditingContextChanged -= EditingContextChanged;
            _reference?.DisposeAsync();
        }

        #endregion
    }
}
