/*
 * Displays a list of content items one at a time as a carousel, advancing on a timer and on
 * arrow-button clicks. OnParametersSet parses the JSON Configuration into a
 * BasicCarouselConfiguration whose Duration sets the timer interval in seconds. OnTimer,
 * NavigateNext and NavigatePrevious all move the shared _activeIndex, wrap it within Items.Count
 * and then request a re-render. BuildRenderTree renders a ContentSlot for the item at that index.
 * The timer is created only when the JS runtime is in-process, and Dispose detaches and releases
 * it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using ZenlaNia.Core.ContentManagement.Shared.Components.Content;
using ZenlaNia.Core.ContentManagement.Shared.Components.Layouts;
using ZenlaNia.Core.ContentManagement.Shared.Models;
using System.Text.Json;
using System;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Layouts.ContainerTypes
{
    public partial class BasicCarousel : ComponentBase, ILayoutContainer, IDisposable
    {
        public class BasicCarouselConfiguration
        {
            /// <summary>
            /// The default of 1 second applies when deserialized JSON omits Duration, because the
            /// deserializer builds a fresh instance and the value 3 set in BasicCarousel's
            /// constructor applies only to the initial instance.
            /// </summary>
            private int _duration = 1;
            public int Duration {
                get { return _duration; }
                set {
                    // Values below 1, such as 0 or -5, are clamped to 1, so the timer interval
                    // never drops under 1000 ms.
                    if (value < 1)
                    {
                        _duration = 1;
                        return;
                    }
                    _duration = value;
                }
            }

            public bool HideArrowButtons { get; set; }
        }

        public BasicCarousel()
        {
            // This configuration is used before any Configuration parameter arrives, and its
            // Duration of 3 matches the 3000 ms the timer starts with.
            _configuration = new BasicCarouselConfiguration { Duration = 3 };
        }

        [Parameter] public List<Item> Items { get; set; }

        /// <summary>
        /// The container's settings as JSON.
        /// </summary>
        [Parameter] public string Configuration { get; set; }

        [Inject] private Microsoft.JSInterop.IJSRuntime _runtime { get; set; }

        private System.Timers.Timer _timer;
        private int _activeIndex;
        private BasicCarouselConfiguration _configuration;

        /// <summary>
        /// Reads Items at the current index, so BuildRenderTree reads it only when there is an
        /// item, and _activeIndex is kept within Items.Count.
        /// </summary>
        private Item _item {
            get { return Items[_activeIndex]; }
        }

        public string Name { get { return "Basic Carousel"; } }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // _configuration becomes null when Configuration holds the JSON literal null, and then
            // the fallback message below renders instead of the carousel.
            if (_configuration != null)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "velvodor-basic-carousel");
                builder.AddAttribute(2, "b-of0z0e53zi");

                // The arrow buttons call NavigatePrevious and NavigateNext. The integer arguments
                // are render-tree sequence numbers, which must stay fixed for Blazor's diffing.
                if (!_configuration.HideArrowButtons)
                {
                    builder.OpenElement(3, "button");
                    builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, NavigatePrevious));
                    builder.AddAttribute(5, "class", "velvodor-basic-carousel__arrow");
                    builder.AddAttribute(6, "b-of0z0e53zi");
                    builder.AddMarkupContent(7, "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"24\" height=\"24\" viewBox=\"0 0 24 24\" fill=\"none\" stroke=\"currentColor\" stroke-width=\"2\" stroke-linecap=\"round\" stroke-linejoin=\"round\" b-of0z0e53zi><polyline points=\"15 18 9 12 15 6\" b-of0z0e53zi></polyline></svg>");
                    builder.CloseElement();
                    builder.AddMarkupContent(8, "\r\n            ");
                    builder.OpenElement(9, "button");
                    builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, NavigateNext));
                    builder.AddAttribute(11, "class", "velvodor-basic-carousel__arrow velvodor-basic-carousel__arrow--right");
                    builder.AddAttribute(12, "b-of0z0e53zi");
                    builder.AddMarkupContent(13, "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"24\" height=\"24\" viewBox=\"0 0 24 24\" fill=\"none\" stroke=\"currentColor\" stroke-width=\"2\" stroke-linecap=\"round\" stroke-linejoin=\"round\" b-of0z0e53zi><polyline points=\"9 18 15 12 9 6\" b-of0z0e53zi></polyline></svg>");
                    builder.CloseElement();
                }

                if (Items != null && Items.Any())
                {
                    builder.OpenComponent<ContentSlot>(14);
                    builder.AddAttribute(15, "Native", _item.Native);
                    builder.AddAttribute(16, "Scope", _item.Scope);
                    builder.AddAttribute(17, "Key", _item.Id);
                    builder.CloseComponent();
                }
                builder.CloseElement();
                return;
            }

            builder.AddMarkupContent(18, "<p b-of0z0e53zi>No configuration!</p>");
        }

        /// <summary>
        /// These property names mirror BasicCarouselConfiguration's, since the Configuration JSON
        /// is deserialized onto that class by property name.
        /// </summary>
        public async Task<List<ComponentProperty>> GetProperties()
        {
            return new List<ComponentProperty>
            {
                new ComponentProperty
                {
                    Name = "Duration",
                    Type = PropertyType.Property,
                    ValueType = PropertyValueType.Int32
                },
                new ComponentProperty
                {
                    Name = "HideArrowButtons",
                    Type = PropertyType.Property,
                    ValueType = PropertyValueType.Boolean,
                }
            };
        }

        protected override void OnInitialized()
        {
            // The timer is created only with an in-process JS runtime, as under WebAssembly.
            // Otherwise _timer stays null and the carousel advances only on clicks.
            if (_runtime is Microsoft.JSInterop.IJSInProcessRuntime) 
            {
                 _timer = new System.Timers.Timer(3000);
                _timer.Elapsed += OnTimer;
                _timer.AutoReset = true;
                _timer.Enabled = true;
           }

            base.OnInitialized();
        }

        protected override void OnParametersSet()
        {
            if (!string.IsNullOrEmpty(Configuration))
            {
                // This replaces the whole configuration. With System.Text.Json's default
                // case-sensitive matching, property names must match exactly, and an omitted
                // Duration yields 1.
                _configuration = JsonSerializer.Deserialize<BasicCarouselConfiguration>(Configuration);

                if (_configuration != null)
                {
                    if (_runtime is Microsoft.JSInterop.IJSInProcessRuntime)
                    {
                        // Converts seconds to milliseconds, so Duration 5 gives 5000 ms. It is
                        // guarded by the same runtime check that created _timer.
                        _timer.Interval = _configuration.Duration * 1000;
                    }
                }
            }

            base.OnParametersSet();
        }

        private void OnTimer(Object source, System.Timers.ElapsedEventArgs e)
        {
            // With zero or one item there is nothing to rotate, so no re-render is requested. For
            // example, with Count 3, index 2 becomes 3 and wraps to 0.
            if (Items != null && Items.Any() && Items.Count > 1)
            {
                _activeIndex++;
                if (_activeIndex >= Items.Count) 
                {
                    _activeIndex = 0;
                }

                StateHasChanged();
            }
        }

        private void NavigateNext()
        {
            _activeIndex++;
            if (_activeIndex >= Items.Count) 
            {
                _activeIndex = 0;
            }

            // Stopping and restarting the timer restarts its countdown, so an automatic advance
            // does not follow right after a manual click.
            _timer?.Stop();
            _timer?.Start();

            StateHasChanged();
        }

        private void NavigatePrevious()
        {
            _activeIndex--;
            // Stepping back from 0 gives -1, which wraps to the last item, so Count 4 gives index
            // 3.
            if (_activeIndex < 0) 
            {
                _activeIndex = Items.Count - 1;
            }

            _timer?.Stop();
            _timer?.Start();
            StateHasChanged();
        }

        public void Dispose()
        {
            if (_timer != null)
            {
               // Removing the handler before disposing keeps any further ticks from reaching
               // OnTimer.
               _timer.Elapsed -= OnTimer; 
               _timer.Dispose();
            }
        }
    }
}
