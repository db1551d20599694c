/*
 * Holds an internal class whose members all have empty bodies and are marked NoInlining, so the
 * JIT keeps every call to them as a real call.
 */
namespace RuntimeSupport
{
    internal class RuntimeInitializer
    {
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining
        )]
        internal static void Initialize() { }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining
        )]
        public RuntimeInitializer() { }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining
        )]
        static RuntimeInitializer() { }
    }
}
