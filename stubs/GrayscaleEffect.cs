// Stand-in for the engine's grayscale image effect: it draws nothing; player switches its enabled.
public class GrayscaleEffect : UnityEngine.MonoBehaviour { }
