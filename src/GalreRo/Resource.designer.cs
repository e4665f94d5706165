#pragma warning disable 1591
[assembly: global::Android.Runtime.ResourceDesignerAttribute("GalreRo.Resource", IsApplication=false)]

namespace GalreRo {
	
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.0.93")]
	public partial class Resource {
		
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public partial class String {
			
			// aapt resource value: 0x7F0A0000
			public static int userid = 2131361792;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
	}
}
#pragma warning restore 1591
