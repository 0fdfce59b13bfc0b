// Stand-in for Unity's ParticleSystem: written from the game's calls, not the engine.
// Nothing is simulated; it keeps its play state and counts what it emits.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public int EmittedCount;
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public void Play(bool withChildren = true) { isPlaying = true; isPaused = false; }
        public void Stop(bool withChildren = true) { isPlaying = isPaused = false; }
        public void Pause(bool withChildren = true) { if (isPlaying) { isPlaying = false; isPaused = true; } }
        public void Clear(bool withChildren = true) { } // no particles are kept
        public void Emit(int count) { EmittedCount += count; }
    }
}
