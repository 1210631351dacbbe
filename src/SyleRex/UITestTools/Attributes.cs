using System;

namespace SyleRex.UITestTools
{
    /// <summary>
    /// Marks a coroutine test: the play-mode test runner starts the method and steps it frame by
    /// frame until it ends, fails or runs out of time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class UnityTestAttribute : Attribute
    {
    }

    /// <summary>
    /// Longest run of a test, in milliseconds of real time, before the runner fails it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class)]
    public class TimeoutAttribute : Attribute
    {
        public readonly int Milliseconds;

        public TimeoutAttribute(int milliseconds)
        {
            Milliseconds = milliseconds;
        }
    }

    /// <summary>
    /// Game view size, in pixels, that the runner sets in the editor before the test starts; the
    /// recorded object paths and screenshots were taken at this size.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class)]
    public class EditorResolutionAttribute : Attribute
    {
        public readonly int Width;
        public readonly int Height;

        public EditorResolutionAttribute(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }

    /// <summary>
    /// Puts a test in the smoke set, the short run made on each build.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class)]
    public class SmokeTestAttribute : Attribute
    {
    }

    /// <summary>
    /// The runner lists the test as ignored, with the reason, and does not start it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class)]
    public class IgnoreAttribute : Attribute
    {
        public readonly string Reason;

        public IgnoreAttribute(string reason)
        {
            Reason = reason;
        }
    }

    /// <summary>
    /// Lists a helper in the recorder's menu under Path: when the recorder picks it on an object,
    /// GeneratorType (a ShowHelperBase) says whether it fits and writes the call. IsDefault makes
    /// it the action taken on a plain click.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ShowInEditorAttribute : Attribute
    {
        public readonly Type GeneratorType;
        public readonly string Path;
        public readonly bool IsDefault;

        public ShowInEditorAttribute(Type generatorType, string path, bool isDefault = false)
        {
            GeneratorType = generatorType;
            Path = path;
            IsDefault = isDefault;
        }
    }
}
