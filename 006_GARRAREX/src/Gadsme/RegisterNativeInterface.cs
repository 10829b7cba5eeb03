using UnityEngine;
namespace Gadsme{class RegisterNativeInterface {[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]static void registerInterface() {}}}
