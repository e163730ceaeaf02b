using Microsoft.AspNetCore.Components;

namespace ZenlaNia.Core.ContentManagement.Client.Components;
public partial class Loader : ComponentBase
{
}
