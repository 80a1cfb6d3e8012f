// Plain stand-in for the UnityScript and Boo runtimes that the converted scripts name in their
// using lines; they use nothing of them.
namespace Boo.Lang.Runtime {
    public class RuntimeServices {
    }
}

namespace UnityScript.Lang {
    public class UnityBuiltins {
    }
}
