/*
 * Renders a fixed heading and an empty style element as a layout container, ignoring its Items and
 * Configuration parameters. GetProperties advertises one string property named Style.
 * CustomStyleConfiguration declares no members, so nothing the component receives changes its
 * output.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using ZenlaNia.Core.ContentManagement.Shared.Components.Content;
using ZenlaNia.Core.ContentManagement.Shared.Components.Layouts;
using ZenlaNia.Core.ContentManagement.Shared.Models;

namespace ZenlaNia.Core.ContentManagement.Client.Components.Layouts.ContainerTypes
{
    public class CustomStyles : ComponentBase, ILayoutContainer
    {
        public class CustomStyleConfiguration 
        {}

        [Parameter] public List<Item> Items { get; set; }

        [Parameter] public string Configuration { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h3>CustomStyles</h3>\r\n\r\n\r\n<style></style>");
        }

        public string Name { get { return "Custom Styles"; } }

        public async Task<List<ComponentProperty>> GetProperties()
        {
            return new List<ComponentProperty>
            {
                new ComponentProperty
                {
                    // The Attributes dictionary pairs the key textarea with the string "true" for
                    // whatever consumes these property descriptions.
                    Name = "Style",
                    ValueType = PropertyValueType.String,
                    Type = PropertyType.Property,
                    Attributes = new System.Collections.Generic.Dictionary<string,string>
                    {
                        { "textarea", "true" }
                    }
                },
            };
        }
    }
}
