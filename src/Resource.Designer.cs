#pragma warning disable 1591

namespace QuavoNia
{
	/// <summary>
	/// Fake Resource class; used by the VS designer on QuavoNia
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute ("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource : global::_Microsoft.Android.Resource.Designer.ResourceConstant
	{
	}
}
#pragma warning restore 1591
