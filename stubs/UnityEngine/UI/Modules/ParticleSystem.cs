// Stand-in for the Unity engine: ParticleSystem with its modules, curves and particles; it keeps its settings and play state (time runs with game time) and draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Every module struct holds only a reference to its ParticleSystem and reads and writes that
    /// system's single Settings object, so a module copy stays live and changes made through it
    /// show on the system at once. Each state query and each action first calls Advance, which
    /// steps the system by the game time that has passed since the previous call, scaled by
    /// simulationSpeed. Time therefore moves only when the system is touched. Particles exist only
    /// after Emit, SetParticles or Simulate.
    /// </summary>
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }
    public enum ParticleSystemScalingMode { Hierarchy = 0, Local = 1, Shape = 2 }
    public enum ParticleSystemStopAction { None = 0, Disable = 1, Destroy = 2, Callback = 3 }
    public enum ParticleSystemCullingMode { Automatic = 0, PauseAndCatchup = 1, Pause = 2, AlwaysSimulate = 3 }
    public enum ParticleSystemRingBufferMode { Disabled = 0, PauseUntilReplaced = 1, LoopUntilReplaced = 2 }
    public enum ParticleSystemShapeType { Sphere = 0, Hemisphere = 2, Cone = 4, Box = 5, Mesh = 6, ConeVolume = 8, Circle = 10, SingleSidedEdge = 12, MeshRenderer = 13, SkinnedMeshRenderer = 14, BoxShell = 15, BoxEdge = 16, Donut = 17, Rectangle = 18, Sprite = 19, SpriteRenderer = 20 }
    public enum ParticleSystemAnimationMode { Grid = 0, Sprites = 1 }
    public enum ParticleSystemAnimationType { WholeSheet = 0, SingleRow = 1 }
    public enum ParticleSystemRenderMode { Billboard = 0, Stretch = 1, HorizontalBillboard = 2, VerticalBillboard = 3, Mesh = 4, None = 5 }
    public enum ParticleSystemSortMode { None = 0, Distance = 1, OldestInFront = 2, YoungestInFront = 3 }
    public enum ParticleSystemEmitterVelocityMode { Transform = 0, Rigidbody = 1 }

    public sealed class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemRenderMode renderMode { get; set; }
        public ParticleSystemSortMode sortMode { get; set; }
        public float lengthScale { get; set; } = 2f;
        public float velocityScale { get; set; }
        public float cameraVelocityScale { get; set; }
        public float normalDirection { get; set; } = 1f;
        public float sortingFudge { get; set; }
        public float minParticleSize { get; set; }
        public float maxParticleSize { get; set; } = 0.5f;
        public Vector3 pivot { get; set; }
        public Mesh mesh { get; set; }
        public Material trailMaterial { get; set; }
        public SpriteMaskInteraction maskInteraction { get; set; }
    }

    public sealed class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            private ParticleSystemCurveMode m_Mode;
            private float m_CurveMultiplier;
            private AnimationCurve m_CurveMin;
            private AnimationCurve m_CurveMax;
            private float m_ConstantMin;
            private float m_ConstantMax;

            public MinMaxCurve(float constant)
            {
                m_Mode = ParticleSystemCurveMode.Constant;
                m_CurveMultiplier = 0f;
                m_CurveMin = null;
                m_CurveMax = null;
                m_ConstantMin = 0f;
                m_ConstantMax = constant;
            }

            public MinMaxCurve(float multiplier, AnimationCurve curve)
            {
                m_Mode = ParticleSystemCurveMode.Curve;
                m_CurveMultiplier = multiplier;
                m_CurveMin = null;
                m_CurveMax = curve;
                m_ConstantMin = 0f;
                m_ConstantMax = 0f;
            }

            public MinMaxCurve(float multiplier, AnimationCurve min, AnimationCurve max)
            {
                m_Mode = ParticleSystemCurveMode.TwoCurves;
                m_CurveMultiplier = multiplier;
                m_CurveMin = min;
                m_CurveMax = max;
                m_ConstantMin = 0f;
                m_ConstantMax = 0f;
            }

            public MinMaxCurve(float min, float max)
            {
                m_Mode = ParticleSystemCurveMode.TwoConstants;
                m_CurveMultiplier = 0f;
                m_CurveMin = null;
                m_CurveMax = null;
                m_ConstantMin = min;
                m_ConstantMax = max;
            }

            public ParticleSystemCurveMode mode { get { return m_Mode; } set { m_Mode = value; } }
            public float curveMultiplier { get { return m_CurveMultiplier; } set { m_CurveMultiplier = value; } }
            public AnimationCurve curveMax { get { return m_CurveMax; } set { m_CurveMax = value; } }
            public AnimationCurve curveMin { get { return m_CurveMin; } set { m_CurveMin = value; } }
            public float constantMax { get { return m_ConstantMax; } set { m_ConstantMax = value; } }
            public float constantMin { get { return m_ConstantMin; } set { m_ConstantMin = value; } }
            public float constant { get { return m_ConstantMax; } set { m_ConstantMax = value; } }
            public AnimationCurve curve { get { return m_CurveMax; } set { m_CurveMax = value; } }

            public float Evaluate(float time) { return Evaluate(time, 1f); }

            public float Evaluate(float time, float lerpFactor)
            {
                switch (m_Mode)
                {
                    case ParticleSystemCurveMode.Constant: return m_ConstantMax;
                    case ParticleSystemCurveMode.TwoConstants: return Mathf.Lerp(m_ConstantMin, m_ConstantMax, lerpFactor);
                    case ParticleSystemCurveMode.Curve: return m_CurveMax != null ? m_CurveMax.Evaluate(time) * m_CurveMultiplier : 0f;
                    default:
                        float a = m_CurveMin != null ? m_CurveMin.Evaluate(time) : 0f;
                        float b = m_CurveMax != null ? m_CurveMax.Evaluate(time) : 0f;
                        return Mathf.Lerp(a, b, lerpFactor) * m_CurveMultiplier;
                }
            }

            internal float Max
            {
                get
                {
                    if (m_Mode == ParticleSystemCurveMode.Constant || m_Mode == ParticleSystemCurveMode.TwoConstants) return Mathf.Max(m_ConstantMin, m_ConstantMax);
                    return m_CurveMultiplier;
                }
            }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            private ParticleSystemGradientMode m_Mode;
            private Gradient m_GradientMin;
            private Gradient m_GradientMax;
            private Color m_ColorMin;
            private Color m_ColorMax;

            public MinMaxGradient(Color color)
            {
                m_Mode = ParticleSystemGradientMode.Color;
                m_GradientMin = null;
                m_GradientMax = null;
                m_ColorMin = Color.black;
                m_ColorMax = color;
            }

            public MinMaxGradient(Gradient gradient)
            {
                m_Mode = ParticleSystemGradientMode.Gradient;
                m_GradientMin = null;
                m_GradientMax = gradient;
                m_ColorMin = Color.black;
                m_ColorMax = Color.black;
            }

            public MinMaxGradient(Color min, Color max)
            {
                m_Mode = ParticleSystemGradientMode.TwoColors;
                m_GradientMin = null;
                m_GradientMax = null;
                m_ColorMin = min;
                m_ColorMax = max;
            }

            public MinMaxGradient(Gradient min, Gradient max)
            {
                m_Mode = ParticleSystemGradientMode.TwoGradients;
                m_GradientMin = min;
                m_GradientMax = max;
                m_ColorMin = Color.black;
                m_ColorMax = Color.black;
            }

            public ParticleSystemGradientMode mode { get { return m_Mode; } set { m_Mode = value; } }
            public Gradient gradientMax { get { return m_GradientMax; } set { m_GradientMax = value; } }
            public Gradient gradientMin { get { return m_GradientMin; } set { m_GradientMin = value; } }
            public Color colorMax { get { return m_ColorMax; } set { m_ColorMax = value; } }
            public Color colorMin { get { return m_ColorMin; } set { m_ColorMin = value; } }
            public Color color { get { return m_ColorMax; } set { m_ColorMax = value; } }
            public Gradient gradient { get { return m_GradientMax; } set { m_GradientMax = value; } }

            public Color Evaluate(float time) { return Evaluate(time, 1f); }

            public Color Evaluate(float time, float lerpFactor)
            {
                switch (m_Mode)
                {
                    case ParticleSystemGradientMode.Color: return m_ColorMax;
                    case ParticleSystemGradientMode.TwoColors: return Color.Lerp(m_ColorMin, m_ColorMax, lerpFactor);
                    case ParticleSystemGradientMode.Gradient:
                    case ParticleSystemGradientMode.RandomColor:
                        return m_GradientMax != null ? m_GradientMax.Evaluate(time) : Color.white;
                    default:
                        Color a = m_GradientMin != null ? m_GradientMin.Evaluate(time) : Color.white;
                        Color b = m_GradientMax != null ? m_GradientMax.Evaluate(time) : Color.white;
                        return Color.Lerp(a, b, lerpFactor);
                }
            }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
            public static implicit operator MinMaxGradient(Gradient gradient) { return new MinMaxGradient(gradient); }
        }

        public struct Burst
        {
            private float m_Time;
            private MinMaxCurve m_Count;
            private int m_RepeatCount;
            private float m_RepeatInterval;

            public Burst(float time, short count) : this(time, (float)count) { }
            public Burst(float time, short minCount, short maxCount) : this(time, new MinMaxCurve(minCount, maxCount)) { }
            public Burst(float time, short minCount, short maxCount, int cycleCount, float repeatInterval) : this(time, new MinMaxCurve(minCount, maxCount), cycleCount, repeatInterval) { }
            public Burst(float time, float count) : this(time, new MinMaxCurve(count)) { }
            public Burst(float time, MinMaxCurve count)
            {
                m_Time = time;
                m_Count = count;
                m_RepeatCount = 0;
                m_RepeatInterval = 0f;
                probability = 1f;
            }
            public Burst(float time, MinMaxCurve count, int cycleCount, float repeatInterval) : this(time, count)
            {
                m_RepeatCount = cycleCount - 1;
                m_RepeatInterval = repeatInterval;
            }

            public float time { get { return m_Time; } set { m_Time = value; } }
            public MinMaxCurve count { get { return m_Count; } set { m_Count = value; } }
            public short minCount { get { return (short)m_Count.constantMin; } set { m_Count.constantMin = value; } }
            public short maxCount { get { return (short)m_Count.constantMax; } set { m_Count.constantMax = value; } }
            public int cycleCount { get { return m_RepeatCount + 1; } set { m_RepeatCount = value - 1; } }
            public float repeatInterval { get { return m_RepeatInterval; } set { m_RepeatInterval = value; } }
            public float probability { get; set; }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            /// <summary>
            /// Always zero in this stub, unlike Unity, which reports the velocity added by animated
            /// modules such as velocity over lifetime; totalVelocity likewise returns only the
            /// stored velocity.
            /// </summary>
            public Vector3 animatedVelocity { get { return Vector3.zero; } }
            public Vector3 totalVelocity { get { return velocity; } }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
            public Color32 startColor { get; set; }
            public uint randomSeed { get; set; }
            public Vector3 axisOfRotation { get; set; }
            public float startSize { get; set; }
            public Vector3 startSize3D { get; set; }
            public float rotation { get; set; }
            public Vector3 rotation3D { get; set; }
            public float angularVelocity { get; set; }
            public Vector3 angularVelocity3D { get; set; }
            public float lifetime { get { return remainingLifetime; } set { remainingLifetime = value; } }
            public Color32 color { get { return startColor; } set { startColor = value; } }
            public float size { get { return startSize; } set { startSize = value; } }
            /// <summary>
            /// Returns startSize and ignores the system argument, unlike Unity, which applies the
            /// size over lifetime module to the particle's age. GetCurrentColor likewise returns
            /// startColor without the color over lifetime module.
            /// </summary>
            public float GetCurrentSize(ParticleSystem system) { return startSize; }
            public Color32 GetCurrentColor(ParticleSystem system) { return startColor; }
        }

        public struct EmitParams
        {
            private Particle m_Particle;
            private bool m_PositionSet, m_VelocitySet, m_LifetimeSet, m_ColorSet, m_SizeSet;

            public Particle particle { get { return m_Particle; } set { m_Particle = value; m_PositionSet = m_VelocitySet = m_LifetimeSet = m_ColorSet = m_SizeSet = true; } }
            public Vector3 position { get { return m_Particle.position; } set { m_Particle.position = value; m_PositionSet = true; } }
            public bool applyShapeToPosition { get; set; }
            public Vector3 velocity { get { return m_Particle.velocity; } set { m_Particle.velocity = value; m_VelocitySet = true; } }
            public float startLifetime { get { return m_Particle.startLifetime; } set { m_Particle.startLifetime = value; m_Particle.remainingLifetime = value; m_LifetimeSet = true; } }
            public float startSize { get { return m_Particle.startSize; } set { m_Particle.startSize = value; m_SizeSet = true; } }
            public Vector3 startSize3D { get { return m_Particle.startSize3D; } set { m_Particle.startSize3D = value; m_SizeSet = true; } }
            public Color32 startColor { get { return m_Particle.startColor; } set { m_Particle.startColor = value; m_ColorSet = true; } }
            public float rotation { get { return m_Particle.rotation; } set { m_Particle.rotation = value; } }
            public float angularVelocity { get { return m_Particle.angularVelocity; } set { m_Particle.angularVelocity = value; } }
            public uint randomSeed { get { return m_Particle.randomSeed; } set { m_Particle.randomSeed = value; } }
            internal bool lifetimeSet { get { return m_LifetimeSet; } }
            internal bool colorSet { get { return m_ColorSet; } }
            internal bool sizeSet { get { return m_SizeSet; } }
            public void ResetPosition() { m_PositionSet = false; }
            public void ResetVelocity() { m_VelocitySet = false; }
            public void ResetStartLifetime() { m_LifetimeSet = false; }
            public void ResetStartColor() { m_ColorSet = false; }
            public void ResetStartSize() { m_SizeSet = false; }
        }

        // Settings shared by the module structs (modules are views onto their system, as in Unity).
        [Serializable]
        private sealed class Settings
        {
            public float duration = 5f;
            public bool loop = true;
            public bool prewarm;
            public MinMaxCurve startDelay = 0f;
            public MinMaxCurve startLifetime = 5f;
            public MinMaxCurve startSpeed = 5f;
            public MinMaxCurve startSize = 1f;
            public MinMaxCurve startSizeX = 1f, startSizeY = 1f, startSizeZ = 1f;
            public bool startSize3D;
            public MinMaxCurve startRotation = 0f;
            public MinMaxCurve startRotationX = 0f, startRotationY = 0f, startRotationZ = 0f;
            public bool startRotation3D;
            public float flipRotation;
            public MinMaxGradient startColor = Color.white;
            public MinMaxCurve gravityModifier = 0f;
            public ParticleSystemSimulationSpace simulationSpace;
            public Transform customSimulationSpace;
            public float simulationSpeed = 1f;
            public bool useUnscaledTime;
            public ParticleSystemScalingMode scalingMode = ParticleSystemScalingMode.Local;
            public bool playOnAwake = true;
            public int maxParticles = 1000;
            public ParticleSystemStopAction stopAction;
            public ParticleSystemCullingMode cullingMode;
            public ParticleSystemRingBufferMode ringBufferMode;
            public ParticleSystemEmitterVelocityMode emitterVelocityMode;

            public bool emissionEnabled = true;
            public MinMaxCurve rateOverTime = 10f;
            public MinMaxCurve rateOverDistance = 0f;
            public List<Burst> bursts = new List<Burst>();

            public bool shapeEnabled = true;
            public ParticleSystemShapeType shapeType = ParticleSystemShapeType.Cone;
            public float radius = 1f, radiusThickness = 1f, angle = 25f, arc = 360f, length = 5f, donutRadius = 0.2f;
            public Vector3 shapePosition, shapeRotation, shapeScale = Vector3.one;
            public Sprite shapeSprite;
            public SpriteRenderer shapeSpriteRenderer;
            public Mesh shapeMesh;
            public bool alignToDirection;
            public float randomDirectionAmount, sphericalDirectionAmount, randomPositionAmount;

            public bool tsaEnabled;
            public ParticleSystemAnimationMode tsaMode;
            public int numTilesX = 1, numTilesY = 1;
            public ParticleSystemAnimationType animation;
            public MinMaxCurve frameOverTime = 0f;
            public MinMaxCurve startFrame = 0f;
            public int cycleCount = 1;
            public int rowIndex;
            public bool useRandomRow = true;
            public List<Sprite> sprites = new List<Sprite>();

            public bool colEnabled;
            public MinMaxGradient colColor = Color.white;

            public bool volEnabled;
            public MinMaxCurve volX = 0f, volY = 0f, volZ = 0f, volSpeedModifier = 1f;
            public ParticleSystemSimulationSpace volSpace;

            public bool solEnabled;
            public MinMaxCurve solSize = 1f, solX = 1f, solY = 1f, solZ = 1f;
            public bool solSeparateAxes;

            public bool rolEnabled;
            public MinMaxCurve rolZ = 0f;

            public bool noiseEnabled;
            public MinMaxCurve noiseStrength = 1f;
            public float noiseFrequency = 0.5f;

            public bool trailsEnabled;
        }

        public struct MainModule
        {
            internal ParticleSystem m_ParticleSystem;
            internal MainModule(ParticleSystem ps) { m_ParticleSystem = ps; }
            private Settings S { get { return m_ParticleSystem.m_Settings; } }

            public float duration { get { return S.duration; } set { S.duration = Mathf.Max(0.05f, value); } }
            public bool loop { get { return S.loop; } set { S.loop = value; } }
            public bool prewarm { get { return S.prewarm; } set { S.prewarm = value; } }
            public MinMaxCurve startDelay { get { return S.startDelay; } set { S.startDelay = value; } }
            /// <summary>
            /// This and every other ...Multiplier property of the modules, except sizeMultiplier,
            /// reads and writes only the constant (constantMax). In Curve or TwoCurves mode it
            /// leaves curveMultiplier untouched here, unlike Unity, where the multiplier scales the
            /// curve.
            /// </summary>
            public float startDelayMultiplier { get { return S.startDelay.constant; } set { MinMaxCurve c = S.startDelay; c.constant = value; S.startDelay = c; } }
            public MinMaxCurve startLifetime { get { return S.startLifetime; } set { S.startLifetime = value; } }
            public float startLifetimeMultiplier { get { return S.startLifetime.constant; } set { MinMaxCurve c = S.startLifetime; c.constant = value; S.startLifetime = c; } }
            public MinMaxCurve startSpeed { get { return S.startSpeed; } set { S.startSpeed = value; } }
            public float startSpeedMultiplier { get { return S.startSpeed.constant; } set { MinMaxCurve c = S.startSpeed; c.constant = value; S.startSpeed = c; } }
            public bool startSize3D { get { return S.startSize3D; } set { S.startSize3D = value; } }
            public MinMaxCurve startSize { get { return S.startSize; } set { S.startSize = value; } }
            public float startSizeMultiplier { get { return S.startSize.constant; } set { MinMaxCurve c = S.startSize; c.constant = value; S.startSize = c; } }
            public MinMaxCurve startSizeX { get { return S.startSizeX; } set { S.startSizeX = value; } }
            public MinMaxCurve startSizeY { get { return S.startSizeY; } set { S.startSizeY = value; } }
            public MinMaxCurve startSizeZ { get { return S.startSizeZ; } set { S.startSizeZ = value; } }
            public bool startRotation3D { get { return S.startRotation3D; } set { S.startRotation3D = value; } }
            public MinMaxCurve startRotation { get { return S.startRotation; } set { S.startRotation = value; } }
            public float startRotationMultiplier { get { return S.startRotation.constant; } set { MinMaxCurve c = S.startRotation; c.constant = value; S.startRotation = c; } }
            public MinMaxCurve startRotationX { get { return S.startRotationX; } set { S.startRotationX = value; } }
            public MinMaxCurve startRotationY { get { return S.startRotationY; } set { S.startRotationY = value; } }
            public MinMaxCurve startRotationZ { get { return S.startRotationZ; } set { S.startRotationZ = value; } }
            public float flipRotation { get { return S.flipRotation; } set { S.flipRotation = value; } }
            public MinMaxGradient startColor { get { return S.startColor; } set { S.startColor = value; } }
            public MinMaxCurve gravityModifier { get { return S.gravityModifier; } set { S.gravityModifier = value; } }
            public float gravityModifierMultiplier { get { return S.gravityModifier.constant; } set { MinMaxCurve c = S.gravityModifier; c.constant = value; S.gravityModifier = c; } }
            public ParticleSystemSimulationSpace simulationSpace { get { return S.simulationSpace; } set { S.simulationSpace = value; } }
            public Transform customSimulationSpace { get { return S.customSimulationSpace; } set { S.customSimulationSpace = value; } }
            public float simulationSpeed { get { return S.simulationSpeed; } set { S.simulationSpeed = value; } }
            public bool useUnscaledTime { get { return S.useUnscaledTime; } set { S.useUnscaledTime = value; } }
            public ParticleSystemScalingMode scalingMode { get { return S.scalingMode; } set { S.scalingMode = value; } }
            public bool playOnAwake { get { return S.playOnAwake; } set { S.playOnAwake = value; } }
            public int maxParticles { get { return S.maxParticles; } set { S.maxParticles = Math.Max(0, value); } }
            public ParticleSystemEmitterVelocityMode emitterVelocityMode { get { return S.emitterVelocityMode; } set { S.emitterVelocityMode = value; } }
            public ParticleSystemStopAction stopAction { get { return S.stopAction; } set { S.stopAction = value; } }
            public ParticleSystemCullingMode cullingMode { get { return S.cullingMode; } set { S.cullingMode = value; } }
            public ParticleSystemRingBufferMode ringBufferMode { get { return S.ringBufferMode; } set { S.ringBufferMode = value; } }
        }

        public struct EmissionModule
        {
            internal ParticleSystem m_ParticleSystem;
            internal EmissionModule(ParticleSystem ps) { m_ParticleSystem = ps; }
            private Settings S { get { return m_ParticleSystem.m_Settings; } }

            public bool enabled { get { return S.emissionEnabled; } set { S.emissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return S.rateOverTime; } set { S.rateOverTime = value; } }
            public float rateOverTimeMultiplier { get { return S.rateOverTime.constant; } set { MinMaxCurve c = S.rateOverTime; c.constant = value; S.rateOverTime = c; } }
            public MinMaxCurve rateOverDistance { get { return S.rateOverDistance; } set { S.rateOverDistance = value; } }
            public float rateOverDistanceMultiplier { get { return S.rateOverDistance.constant; } set { MinMaxCurve c = S.rateOverDistance; c.constant = value; S.rateOverDistance = c; } }
            public MinMaxCurve rate { get { return rateOverTime; } set { rateOverTime = value; } }
            public int burstCount { get { return S.bursts.Count; } set { while (S.bursts.Count < value) S.bursts.Add(new Burst(0f, 30f)); while (S.bursts.Count > value) S.bursts.RemoveAt(S.bursts.Count - 1); } }
            public void SetBursts(Burst[] bursts) { SetBursts(bursts, bursts != null ? bursts.Length : 0); }
            public void SetBursts(Burst[] bursts, int size) { S.bursts.Clear(); for (int i = 0; i < size; i++) S.bursts.Add(bursts[i]); }
            public int GetBursts(Burst[] bursts) { int n = Math.Min(bursts.Length, S.bursts.Count); for (int i = 0; i < n; i++) bursts[i] = S.bursts[i]; return n; }
            public void SetBurst(int index, Burst burst) { S.bursts[index] = burst; }
            public Burst GetBurst(int index) { return S.bursts[index]; }
        }

        public struct ShapeModule
        {
            internal ParticleSystem m_ParticleSystem;
            internal ShapeModule(ParticleSystem ps) { m_ParticleSystem = ps; }
            private Settings S { get { return m_ParticleSystem.m_Settings; } }

            public bool enabled { get { return S.shapeEnabled; } set { S.shapeEnabled = value; } }
            public ParticleSystemShapeType shapeType { get { return S.shapeType; } set { S.shapeType = value; } }
            public float radius { get { return S.radius; } set { S.radius = value; } }
            public float radiusThickness { get { return S.radiusThickness; } set { S.radiusThickness = value; } }
            public float angle { get { return S.angle; } set { S.angle = value; } }
            public float arc { get { return S.arc; } set { S.arc = value; } }
            public float length { get { return S.length; } set { S.length = value; } }
            public float donutRadius { get { return S.donutRadius; } set { S.donutRadius = value; } }
            public Vector3 position { get { return S.shapePosition; } set { S.shapePosition = value; } }
            public Vector3 rotation { get { return S.shapeRotation; } set { S.shapeRotation = value; } }
            public Vector3 scale { get { return S.shapeScale; } set { S.shapeScale = value; } }
            public Vector3 box { get { return S.shapeScale; } set { S.shapeScale = value; } }
            public Sprite sprite { get { return S.shapeSprite; } set { S.shapeSprite = value; } }
            public SpriteRenderer spriteRenderer { get { return S.shapeSpriteRenderer; } set { S.shapeSpriteRenderer = value; } }
            public Mesh mesh { get { return S.shapeMesh; } set { S.shapeMesh = value; } }
            public bool alignToDirection { get { return S.alignToDirection; } set { S.alignToDirection = value; } }
            public float randomDirectionAmount { get { return S.randomDirectionAmount; } set { S.randomDirectionAmount = value; } }
            public float sphericalDirectionAmount { get { return S.sphericalDirectionAmount; } set { S.sphericalDirectionAmount = value; } }
            public float randomPositionAmount { get { return S.randomPositionAmount; } set { S.randomPositionAmount = value; } }
        }

        public struct TextureSheetAnimationModule
        {
            internal ParticleSystem m_ParticleSystem;
            internal TextureSheetAnimationModule(ParticleSystem ps) { m_ParticleSystem = ps; }
            private Settings S { get { return m_ParticleSystem.m_Settings; } }

            public bool enabled { get { return S.tsaEnabled; } set { S.tsaEnabled = value; } }
            public ParticleSystemAnimationMode mode { get { return S.tsaMode; } set { S.tsaMode = value; } }
            public int numTilesX { get { return S.numTilesX; } set { S.numTilesX = value; } }
            public int numTilesY { get { return S.numTilesY; } set { S.numTilesY = value; } }
            public ParticleSystemAnimationType animation { get { return S.animation; } set { S.animation = value; } }
            public MinMaxCurve frameOverTime { get { return S.frameOverTime; } set { S.frameOverTime = value; } }
            public float frameOverTimeMultiplier { get { return S.frameOverTime.constant; } set { MinMaxCurve c = S.frameOverTime; c.constant = value; S.frameOverTime = c; } }
            public MinMaxCurve startFrame { get { return S.startFrame; } set { S.startFrame = value; } }
            public float startFrameMultiplier { get { return S.startFrame.constant; } set { MinMaxCurve c = S.startFrame; c.constant = value; S.startFrame = c; } }
            public int cycleCount { get { return S.cycleCount; } set { S.cycleCount = value; } }
            public int rowIndex { get { return S.rowIndex; } set { S.rowIndex = value; } }
            public bool useRandomRow { get { return S.useRandomRow; } set { S.useRandomRow = value; } }
            public int spriteCount { get { return S.sprites.Count; } }
            public void AddSprite(Sprite sprite) { S.sprites.Add(sprite); }
            public void RemoveSprite(int index) { S.sprites.RemoveAt(index); }
            public void SetSprite(int index, Sprite sprite) { S.sprites[index] = sprite; }
            public Sprite GetSprite(int index) { return S.sprites[index]; }
        }

        public struct ColorOverLifetimeModule
        {
            internal ParticleSystem m_ParticleSystem;
            internal ColorOverLifetimeModule(ParticleSystem ps) { m_ParticleSystem = ps; }
            private Settings S { get { return m_ParticleSystem.m_Settings; } }
            public bool enabled { get { return S.colEnabled; } set { S.colEnabled = value; } }
            public MinMaxGradient color { get { return S.colColor; } set { S.colColor = value; } }
        }

        public struct VelocityOverLifetimeModule
        {
            internal ParticleSystem m_ParticleSystem;
            internal VelocityOverLifetimeModule(ParticleSystem ps) { m_ParticleSystem = ps; }
            private Settings S { get { return m_ParticleSystem.m_Settings; } }
            public bool enabled { get { return S.volEnabled; } set { S.volEnabled = value; } }
            public MinMaxCurve x { get { return S.volX; } set { S.volX = value; } }
            public MinMaxCurve y { get { return S.volY; } set { S.volY = value; } }
            public MinMaxCurve z { get { return S.volZ; } set { S.volZ = value; } }
            public float xMultiplier { get { return S.volX.constant; } set { MinMaxCurve c = S.volX; c.constant = value; S.volX = c; } }
            public float yMultiplier { get { return S.volY.constant; } set { MinMaxCurve c = S.volY; c.constant = value; S.volY = c; } }
            public float zMultiplier { get { return S.volZ.constant; } set { MinMaxCurve c = S.volZ; c.constant = value; S.volZ = c; } }
            public MinMaxCurve speedModifier { get { return S.volSpeedModifier; } set { S.volSpeedModifier = value; } }
            public ParticleSystemSimulationSpace space { get { return S.volSpace; } set { S.volSpace = value; } }
        }

        public struct SizeOverLifetimeModule
        {
            internal ParticleSystem m_ParticleSystem;
            internal SizeOverLifetimeModule(ParticleSystem ps) { m_ParticleSystem = ps; }
            private Settings S { get { return m_ParticleSystem.m_Settings; } }
            public bool enabled { get { return S.solEnabled; } set { S.solEnabled = value; } }
            public MinMaxCurve size { get { return S.solSize; } set { S.solSize = value; } }
            public float sizeMultiplier { get { return S.solSize.curveMultiplier; } set { MinMaxCurve c = S.solSize; c.curveMultiplier = value; S.solSize = c; } }
            public MinMaxCurve x { get { return S.solX; } set { S.solX = value; } }
            public MinMaxCurve y { get { return S.solY; } set { S.solY = value; } }
            public MinMaxCurve z { get { return S.solZ; } set { S.solZ = value; } }
            public bool separateAxes { get { return S.solSeparateAxes; } set { S.solSeparateAxes = value; } }
        }

        public struct RotationOverLifetimeModule
        {
            internal ParticleSystem m_ParticleSystem;
            internal RotationOverLifetimeModule(ParticleSystem ps) { m_ParticleSystem = ps; }
            private Settings S { get { return m_ParticleSystem.m_Settings; } }
            public bool enabled { get { return S.rolEnabled; } set { S.rolEnabled = value; } }
            public MinMaxCurve z { get { return S.rolZ; } set { S.rolZ = value; } }
        }

        public struct NoiseModule
        {
            internal ParticleSystem m_ParticleSystem;
            internal NoiseModule(ParticleSystem ps) { m_ParticleSystem = ps; }
            private Settings S { get { return m_ParticleSystem.m_Settings; } }
            public bool enabled { get { return S.noiseEnabled; } set { S.noiseEnabled = value; } }
            public MinMaxCurve strength { get { return S.noiseStrength; } set { S.noiseStrength = value; } }
            public float frequency { get { return S.noiseFrequency; } set { S.noiseFrequency = value; } }
        }

        public struct TrailModule
        {
            internal ParticleSystem m_ParticleSystem;
            internal TrailModule(ParticleSystem ps) { m_ParticleSystem = ps; }
            public bool enabled { get { return m_ParticleSystem.m_Settings.trailsEnabled; } set { m_ParticleSystem.m_Settings.trailsEnabled = value; } }
        }

        private Settings m_Settings = new Settings();
        private readonly List<Particle> m_Particles = new List<Particle>();
        private bool m_Playing;
        private bool m_Paused;
        private bool m_Emitting;
        private float m_Time;
        private float m_LastClock = -1f;

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }
        public TextureSheetAnimationModule textureSheetAnimation { get { return new TextureSheetAnimationModule(this); } }
        public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule(this); } }
        public VelocityOverLifetimeModule velocityOverLifetime { get { return new VelocityOverLifetimeModule(this); } }
        public SizeOverLifetimeModule sizeOverLifetime { get { return new SizeOverLifetimeModule(this); } }
        public RotationOverLifetimeModule rotationOverLifetime { get { return new RotationOverLifetimeModule(this); } }
        public NoiseModule noise { get { return new NoiseModule(this); } }
        public TrailModule trails { get { return new TrailModule(this); } }

        /// <summary>
        /// Nothing in this stub reads it: Emit draws from Random.value whatever randomSeed and
        /// useAutoRandomSeed hold, unlike Unity, which seeds the simulation from randomSeed when
        /// useAutoRandomSeed is false.
        /// </summary>
        public uint randomSeed { get; set; }
        public bool useAutoRandomSeed { get; set; } = true;
        public bool proceduralSimulationSupported { get { return true; } }

        // Older property forms kept by Unity alongside the modules.
        public float duration { get { return m_Settings.duration; } }
        public bool loop { get { return m_Settings.loop; } set { m_Settings.loop = value; } }
        public bool playOnAwake { get { return m_Settings.playOnAwake; } set { m_Settings.playOnAwake = value; } }
        public float startDelay { get { return m_Settings.startDelay.constant; } set { m_Settings.startDelay = value; } }
        public float startLifetime { get { return m_Settings.startLifetime.constant; } set { m_Settings.startLifetime = value; } }
        public float startSpeed { get { return m_Settings.startSpeed.constant; } set { m_Settings.startSpeed = value; } }
        public float startSize { get { return m_Settings.startSize.constant; } set { m_Settings.startSize = value; } }
        public Color startColor { get { return m_Settings.startColor.color; } set { m_Settings.startColor = value; } }
        public float startRotation { get { return m_Settings.startRotation.constant; } set { m_Settings.startRotation = value; } }
        public float gravityModifier { get { return m_Settings.gravityModifier.constant; } set { m_Settings.gravityModifier = value; } }
        public float playbackSpeed { get { return m_Settings.simulationSpeed; } set { m_Settings.simulationSpeed = value; } }
        public int maxParticles { get { return m_Settings.maxParticles; } set { m_Settings.maxParticles = value; } }
        public ParticleSystemSimulationSpace simulationSpace { get { return m_Settings.simulationSpace; } set { m_Settings.simulationSpace = value; } }
        public ParticleSystemScalingMode scalingMode { get { return m_Settings.scalingMode; } set { m_Settings.scalingMode = value; } }
        public bool enableEmission { get { return m_Settings.emissionEnabled; } set { m_Settings.emissionEnabled = value; } }
        public float emissionRate { get { return m_Settings.rateOverTime.constant; } set { m_Settings.rateOverTime = value; } }

        private float Clock { get { return m_Settings.useUnscaledTime ? Time.unscaledTime : Time.time; } }

        // Runs the system's clock up to the current game time; a non-looping system ends after its duration and the longest particle life.
        private void Advance()
        {
            float now = Clock;
            if (m_LastClock < 0f) m_LastClock = now;
            float dt = now - m_LastClock;
            m_LastClock = now;
            if (dt > 0f && m_Playing && !m_Paused) Step(dt * m_Settings.simulationSpeed);
        }

        /// <summary>
        /// Only ages and moves the particles already present and ends a non-looping run. It never
        /// spawns particles from rateOverTime, rateOverDistance or bursts, and it ignores gravity,
        /// noise and the over-lifetime modules, unlike Unity, where a playing system emits and
        /// animates on its own.
        /// </summary>
        private void Step(float dt)
        {
            m_Time += dt;
            for (int i = m_Particles.Count - 1; i >= 0; i--)
            {
                Particle p = m_Particles[i];
                p.remainingLifetime -= dt;
                p.position += p.velocity * dt;
                if (p.remainingLifetime <= 0f) m_Particles.RemoveAt(i);
                else m_Particles[i] = p;
            }
            float start = m_Settings.startDelay.Max;
            if (!m_Settings.loop && m_Time >= start + m_Settings.duration)
            {
                m_Emitting = false;
                if (m_Time >= start + m_Settings.duration + m_Settings.startLifetime.Max && m_Particles.Count == 0) m_Playing = false;
            }
        }

        public bool isPlaying { get { Advance(); return m_Playing && !m_Paused; } }
        public bool isEmitting { get { Advance(); return m_Playing && !m_Paused && m_Emitting; } }
        public bool isStopped { get { Advance(); return !m_Playing && !m_Paused; } }
        public bool isPaused { get { Advance(); return m_Paused; } }
        public int particleCount { get { Advance(); return m_Particles.Count; } }

        public float time
        {
            get
            {
                Advance();
                float start = m_Settings.startDelay.Max;
                float t = m_Time - start;
                if (t < 0f) return 0f;
                if (m_Settings.loop && m_Settings.duration > 0f) return t % m_Settings.duration;
                return Mathf.Min(t, m_Settings.duration);
            }
            set { Advance(); m_Time = value + m_Settings.startDelay.Max; }
        }

        private List<ParticleSystem> Systems(bool withChildren)
        {
            List<ParticleSystem> list = new List<ParticleSystem>();
            if (withChildren) list.AddRange(GetComponentsInChildren<ParticleSystem>(true));
            if (!list.Contains(this)) list.Insert(0, this);
            return list;
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.Advance();
                if (!ps.m_Playing || ps.m_Paused)
                {
                    if (!ps.m_Paused) ps.m_Time = 0f;
                    ps.m_Playing = true;
                    ps.m_Paused = false;
                    ps.m_Emitting = true;
                }
            }
        }

        public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
        /// <summary>
        /// In this stub stopBehavior is ignored: every stop clears the particles and marks the
        /// system stopped at once. Unity keeps live particles with StopEmitting until they die. The
        /// stub also never carries out main.stopAction, unlike Unity.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.Advance();
                ps.m_Emitting = false;
                ps.m_Paused = false;
                ps.m_Particles.Clear();
                ps.m_Playing = false;
                ps.m_Time = 0f;
            }
        }

        public void Pause() { Pause(true); }
        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.Advance();
                if (ps.m_Playing) ps.m_Paused = true;
            }
        }

        public void Clear() { Clear(true); }
        public void Clear(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren)) ps.m_Particles.Clear();
        }

        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.Advance();
                if (ps.m_Playing || ps.m_Particles.Count > 0) return true;
            }
            return false;
        }

        public void Simulate(float t) { Simulate(t, true, true, true); }
        public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true, true); }
        public void Simulate(float t, bool withChildren, bool restart) { Simulate(t, withChildren, restart, true); }
        /// <summary>
        /// In this stub fixedTimeStep is ignored and the whole of t runs as a single Step, unlike
        /// Unity, which splits the time into fixed-delta steps when fixedTimeStep is true.
        /// </summary>
        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.Advance();
                if (restart)
                {
                    ps.m_Time = 0f;
                    ps.m_Particles.Clear();
                }
                ps.m_Playing = true;
                ps.m_Emitting = true;
                ps.Step(t);
                ps.m_Paused = true;
            }
        }

        /// <summary>
        /// Particles leave here with zero velocity and no rotation, and spawn at the transform in
        /// World space or at the origin otherwise. Shape, startSpeed and startRotation are never
        /// used, unlike Unity, whose Emit places and launches particles from the shape module and
        /// startSpeed.
        /// </summary>
        public void Emit(int count)
        {
            Advance();
            for (int i = 0; i < count && m_Particles.Count < m_Settings.maxParticles; i++)
            {
                Particle p = new Particle();
                p.position = m_Settings.simulationSpace == ParticleSystemSimulationSpace.World ? transform.position : Vector3.zero;
                p.startLifetime = m_Settings.startLifetime.Evaluate(0f, Random.value);
                p.remainingLifetime = p.startLifetime;
                p.startSize = m_Settings.startSize.Evaluate(0f, Random.value);
                p.startColor = m_Settings.startColor.Evaluate(0f, Random.value);
                m_Particles.Add(p);
            }
        }

        /// <summary>
        /// In this stub, a position or velocity that was not set stays at the particle's default
        /// instead of coming from the shape module. applyShapeToPosition and the Reset calls for
        /// position and velocity have no effect, unlike Unity.
        /// </summary>
        public void Emit(EmitParams emitParams, int count)
        {
            Advance();
            for (int i = 0; i < count && m_Particles.Count < m_Settings.maxParticles; i++)
            {
                Particle p = emitParams.particle;
                if (!emitParams.lifetimeSet) { p.startLifetime = m_Settings.startLifetime.Evaluate(0f, Random.value); p.remainingLifetime = p.startLifetime; }
                if (!emitParams.sizeSet) p.startSize = m_Settings.startSize.Evaluate(0f, Random.value);
                if (!emitParams.colorSet) p.startColor = m_Settings.startColor.Evaluate(0f, Random.value);
                m_Particles.Add(p);
            }
        }

        public int GetParticles(Particle[] particles) { return GetParticles(particles, particles.Length, 0); }
        public int GetParticles(Particle[] particles, int size) { return GetParticles(particles, size, 0); }
        public int GetParticles(Particle[] particles, int size, int offset)
        {
            Advance();
            int n = Math.Min(Math.Min(size, particles.Length), m_Particles.Count - offset);
            for (int i = 0; i < n; i++) particles[i] = m_Particles[offset + i];
            return Math.Max(0, n);
        }

        public void SetParticles(Particle[] particles) { SetParticles(particles, particles.Length, 0); }
        public void SetParticles(Particle[] particles, int size) { SetParticles(particles, size, 0); }
        public void SetParticles(Particle[] particles, int size, int offset)
        {
            Advance();
            m_Particles.RemoveRange(Math.Min(offset, m_Particles.Count), Math.Max(0, m_Particles.Count - offset));
            for (int i = 0; i < size && i < particles.Length; i++)
                if (particles[i].remainingLifetime > 0f) m_Particles.Add(particles[i]);
        }

        private void Awake()
        {
            if (m_Settings.playOnAwake) Play(false);
        }
    }
}
