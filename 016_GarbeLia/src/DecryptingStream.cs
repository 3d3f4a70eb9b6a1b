/*
 * Wraps a source stream in a read-mode CryptoStream, using a transform from the supplied factory,
 * and forwards each overridden Stream member to it. When the crypto stream is absent, Read returns
 * 0, Length and Position report 0, and Write, Seek and SetLength do nothing. LicenseCipher passes
 * its AES decryptor factory here. Closing closes both the crypto stream and the source. Disposing
 * through IDisposable also disposes the transform and clears all three references.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using GarbeLia.Properties;

internal sealed class DecryptingStream : Stream, IDisposable
{
    private ICryptoTransform transform;
    private Stream baseStream;
    private CryptoStream cryptoStream;

    public DecryptingStream(Stream source, Func<ICryptoTransform> transformFactory)
    {
        try
        {
            baseStream = source;
            transform = transformFactory();
            // Only a CryptographicException is translated. Dispose here is Stream.Dispose, which
            // calls the overridden Close, so the source (always assigned first) is closed before
            // the LicenseException is thrown.
            cryptoStream = new CryptoStream(source, transform, CryptoStreamMode.Read);
        }
        catch (CryptographicException ex)
        {
            Dispose();
            throw new LicenseException(Resources.InvalidLicense, ex);
        }
    }

    public override bool CanRead
    {
        get
        {
            if (cryptoStream == null)
            {
                return false;
            }
            return cryptoStream.CanRead;
        }
    }

    public override bool CanSeek
    {
        get
        {
            if (cryptoStream == null)
            {
                return false;
            }
            return cryptoStream.CanSeek;
        }
    }

    public override bool CanWrite
    {
        get
        {
            if (cryptoStream == null)
            {
                return false;
            }
            return cryptoStream.CanWrite;
        }
    }

    public override long Length
    {
        get
        {
            if (cryptoStream == null)
            {
                return 0L;
            }
            // A CryptoStream cannot seek, so with a stream present Length, Position and Seek throw
            // NotSupportedException instead of using the null fallbacks.
            return cryptoStream.Length;
        }
    }

    public override long Position
    {
        get
        {
            if (cryptoStream == null)
            {
                return 0L;
            }
            return cryptoStream.Position;
        }
        set
        {
            if (cryptoStream != null)
            {
                cryptoStream.Position = value;
            }
        }
    }

    /// <summary>
    /// The source is closed as well, so it must not be reused after this wrapper is closed.
    /// </summary>
    public override void Close()
    {
        if (cryptoStream != null)
        {
            cryptoStream.Close();
        }
        if (baseStream != null)
        {
            baseStream.Close();
        }
    }

    public override void Flush()
    {
        if (cryptoStream != null)
        {
            cryptoStream.Flush();
        }
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        if (cryptoStream != null)
        {
            return cryptoStream.Read(buffer, offset, count);
        }
        return 0;
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        if (cryptoStream != null)
        {
            cryptoStream.Write(buffer, offset, count);
        }
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        if (cryptoStream != null)
        {
            return cryptoStream.Seek(offset, origin);
        }
        return 0L;
    }

    public override void SetLength(long value)
    {
        if (cryptoStream != null)
        {
            cryptoStream.SetLength(value);
        }
    }

    /// <summary>
    /// Runs when the wrapper is disposed through IDisposable, as a using statement does. Each
    /// member is disposed and then nulled, so a second call does nothing.
    /// </summary>
    void IDisposable.Dispose()
    {
        Close();
        if (cryptoStream != null)
        {
            cryptoStream.Dispose();
            cryptoStream = null;
        }
        if (transform != null)
        {
            transform.Dispose();
            transform = null;
        }
        if (baseStream != null)
        {
            baseStream.Dispose();
            baseStream = null;
        }
    }
}
