/*
 * Supplies LayoutEditorView as the component type that ILayoutEditor asks for.
 */
using ZenlaNia.Core.ContentManagement.Client.Components.Layouts;
using ZenlaNia.Core.ContentManagement.Shared.Components.Layouts;

namespace ZenlaNia.Core.ContentManagement.Client.Services; 
 
public class LayoutEditorProvider : ILayoutEditor { 
	
	public Type Editor => typeof(LayoutEditorView);
}
