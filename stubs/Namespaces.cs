// Stand-in for Android: the namespaces that the app's `using` lines name and whose types it never
// uses. Android's own libraries would declare them; a namespace only exists in the compilation that
// declares it, so this file is compiled into the app.
namespace Android.Runtime { }
namespace Android.Gms.Common { }
namespace Android.Graphics.Drawables.Shapes { }
namespace Android.Views.Animations { }
namespace Android.Animation { }
namespace Android.Preferences { }
namespace Android.Media { }
namespace Android.Support.V4.Widget { }
namespace Android.Support.V4.Content { }
namespace Android.Support.Design.Widget { }
namespace Android.Support.Annotation { }
namespace Java.IO { }
namespace Java.Interop { }
namespace Java.Net { }
