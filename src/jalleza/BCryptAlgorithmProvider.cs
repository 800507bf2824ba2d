/*
 * Owns a Windows CNG algorithm handle opened by BCryptOpenAlgorithmProvider and sets the ECC curve
 * name on it when _algorithmArgs.drrhz() returns true. It exposes the handle through an implicit
 * conversion while keeping disposal to itself.
 */
using System;
using System.Security;

namespace jalleza
{
    [SecuritySafeCritical]
    internal sealed class BCryptAlgorithmProvider : IDisposable
    {
        private readonly dnrse.creza _hAlgorithm;

        private readonly mllal _algorithmArgs;

        private bool disposedValue;

        public BCryptAlgorithmProvider(mllal algorithmName)
            : this(algorithmName, 0)
        {
        }

        public BCryptAlgorithmProvider(mllal algorithmName, uint flags)
        {
            _algorithmArgs = algorithmName;
            dnrse.fkjzp(dnrse.BCryptOpenAlgorithmProvider(out _hAlgorithm, algorithmName.pwzkb, null, flags));
            SetCurveName();

            disposedValue = false;
        }

        public static implicit operator dnrse.creza(BCryptAlgorithmProvider algorithm)
        {
            return algorithm._hAlgorithm;
        }

        private void SetCurveName()
        {
            if (_algorithmArgs.drrhz())
            {
                // The property takes the curve name as UTF-16 with a terminating null character,
                // and the byte count includes that terminator.
                byte[] curveName = System.Text.Encoding.Unicode.GetBytes(_algorithmArgs.hwxtw + "\0");

                dnrse.fkjzp(dnrse.BCryptSetProperty(_hAlgorithm, "ECCCurveName", curveName, curveName.Length, 0));
            }
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                _hAlgorithm.Dispose();
            }
        }

        public void Dispose()
        {
            // The flag makes repeated Dispose calls release the handle only once.
            if (!disposedValue)
            {
                Dispose(true);
                disposedValue = true;
            }
        }
    }
}
