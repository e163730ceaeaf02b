using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Timers;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using ZenlaNia.Core.ContentManagement.Shared.Components.Content;
using ZenlaNia.Core.ContentManagement.Shared.Components.Layouts;
using ZenlaNia.Core.ContentManagement.Shared.Models;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Layouts.ContainerTypes;

public partial class BasicCarousel : ComponentBase, ILayoutContainer, IDisposable
{
    public partial class BasicCarouselConfiguration
    {
        /// <summary>
        /// Gives 1 second when the JSON does not set Duration.
        /// </summary>
        public BasicCarouselConfiguration()
        {
            _duration = 1;
        }

        public int Duration
        {
            get => _duration;
            set
            {
                // Values below 1 are clamped to 1, so the timer interval is never zero or
                // negative. For example, 0 becomes 1, which gives 1000 ms.
                if (value < 1)
                {
                    _duration = 1;

                    return;
                }

                _duration = value;
            }
        }
    }

    public BasicCarousel()
    {
        // The default used until a Configuration string arrives is 3 seconds, matching the 3000 ms
        // timer.
        _configuration = new BasicCarouselConfiguration { Duration = 3 };
    }

    public string Name => "Basic Carousel";

    /// <summary>
    /// The slide currently shown. Items must be non-empty and _activeIndex must be within its
    /// range.
    /// </summary>
    private Item _item => Items[_activeIndex];

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (_configuration != null)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "velvodor-basic-carousel");
            builder.AddAttribute(2, "b-of0z0e53zi");

            if (!_configuration.HideArrowButtons)
            {
                builder.OpenElement(3, "button");
                // Wires the first arrow button to NavigateNext.
                builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, NavigateNext));
                builder.AddAttribute(5, "class", "velvodor-basic-carousel__arrow");
                builder.AddAttribute(6, "b-of0z0e53zi");
                builder.AddMarkupContent(7, "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"24\" height=\"24\" viewBox=\"0 0 24 24\" fill=\"none\" stroke=\"currentColor\" stroke-width=\"2\" stroke-linecap=\"round\" stroke-linejoin=\"round\" b-of0z0e53zi><polyline points=\"15 18 9 12 15 6\" b-of0z0e53zi></polyline></svg>");
                builder.CloseElement();
                builder.AddMarkupContent(8, "\r\n            ");
                builder.OpenElement(9, "button");
                // Wires the second arrow button, styled --right, to NavigatePrevious.
                builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, NavigatePrevious));
                builder.AddAttribute(11, "class", "velvodor-basic-carousel__arrow velvodor-basic-carousel__arrow--right");
                builder.AddAttribute(12, "b-of0z0e53zi");
                builder.AddMarkupContent(13, "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"24\" height=\"24\" viewBox=\"0 0 24 24\" fill=\"none\" stroke=\"currentColor\" stroke-width=\"2\" stroke-linecap=\"round\" stroke-linejoin=\"round\" b-of0z0e53zi><polyline points=\"9 18 15 12 9 6\" b-of0z0e53zi></polyline></svg>");
                builder.CloseElement();
            }

            builder.OpenComponent<ContentSlot>(14);
            builder.AddAttribute(15, "Native", _item.Native);
            builder.AddAttribute(16, "Scope", _item.Scope);
            builder.AddAttribute(17, "Key", _item.Id);
            builder.CloseComponent();
            builder.CloseElement();

            return;
        }

        builder.AddMarkupContent(18, "<p b-of0z0e53zi>No configuration!</p>");
    }

    public async Task<List<ComponentProperty>> GetProperties()
    {
        return new()
        {
            new()
            {
                Name = "Duration",
                Type = PropertyType.Content,
                ValueType = PropertyValueType.Numeric
            },
            new()
            {
                Name = "HideArrowButtons",
                Type = PropertyType.Content,
                ValueType = PropertyValueType.Boolean
            }
        };
    }

    protected override void OnInitialized()
    {
        // The rotation timer is created only on an in-process JS runtime. Otherwise _timer stays
        // null and nothing rotates automatically.
        if (_runtime is IJSInProcessRuntime)
        {
            _timer = new(3000);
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
            // Each non-empty Configuration replaces the whole configuration. JSON "null" yields
            // null, which renders "No configuration!".
            _configuration = JsonSerializer.Deserialize<BasicCarouselConfiguration>(Configuration);

            if (_configuration != null && _runtime is IJSInProcessRuntime)
            {
                // Duration is in seconds and the timer works in milliseconds. For example, 5 gives
                // 5000.
                _timer.Interval = _configuration.Duration * 1000;
            }
        }

        base.OnParametersSet();
    }

    private void OnTimer(object source, ElapsedEventArgs e)
    {
        // Rotation is skipped for null, empty or single-item lists.
        if (Items != null && Items.Any() && Items.Count > 1)
        {
            _activeIndex++;

            // Wraps forward. With 4 items, index 3 moves to 0.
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

        // Stopping and then starting restarts a full interval, so a manual step is not followed at
        // once by an automatic one.
        _timer.Stop();
        _timer.Start();
        
        StateHasChanged();
    }

    private void NavigatePrevious()
    {
        _activeIndex--;

        if (_activeIndex < 0)
        {
            // Wraps backward. With 4 items, index 0 moves to 3.
            _activeIndex = Items.Count - 1;
        }
        
        _timer.Stop();
        _timer.Start();
        
        StateHasChanged();
    }

    public void Dispose()
    {
        // _timer is null when no in-process runtime was present.
        if (_timer is not null)
        {
            _timer.Elapsed -= OnTimer;
        }
    }
}
