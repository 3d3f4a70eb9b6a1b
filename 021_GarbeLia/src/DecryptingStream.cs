/*
 * Wraps a source stream in a read-mode CryptoStream built from a transform supplied by the caller,
 * so reads return decrypted bytes. Every Stream member forwards to that CryptoStream. Each one
 * falls back to false, 0 or a no-op once it is null, which happens after the explicit
 * IDisposable.Dispose. Close closes the CryptoStream and then the source. Dispose also releases
 * the transform and the source and clears all three fields. The instance owns the source stream
 * from construction on.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using GarbeLia.Core.Ebook.Reader;

/// <summary>
/// 라이선스된 GarbeLia 파일을 읽는데 사용됩니다.
/// </summary>
sealed class DecryptingStream : Stream, IDisposable
{
    ICryptoTransform decryptor;
    Stream stream;
    CryptoStream transformerStream;

    /// <summary>
    /// DecryptingStream 의 새 인스턴스를 초기화합니다.
    /// </summary>
    /// <param name="streamSource">입력 스트림</param>
    /// <param name="transformerGetter">대칭형 변환기를 취득하기 위한 메서드</param>
    public DecryptingStream(Stream streamSource, Func<ICryptoTransform> transformerGetter)
    {
        // The transform getter runs here, so a CryptographicException from it or from building the
        // CryptoStream is turned into an AppException carrying the invalid-license message, after
        // the instance is disposed.
        try
        {
            this.stream = streamSource;
            this.decryptor = transformerGetter();
            this.transformerStream = new CryptoStream(streamSource, this.decryptor, CryptoStreamMode.Read);

        }
        catch (CryptographicException e)
        {
            this.Dispose();
            throw new AppException(GarbeLia.Properties.Resources.InvalidLicense, e);
        }
    }

    /// <summary>
    /// In read mode the CryptoStream reports CanWrite and CanSeek as false, so callers should only
    /// read. After disposal all three capability properties report false.
    /// </summary>
    public override bool CanRead
    {
        get
        {
            return (this.transformerStream == null ? false : this.transformerStream.CanRead);
        }
    }

    public override bool CanSeek
    {
        get
        {
            return (this.transformerStream == null ? false : this.transformerStream.CanSeek);
        }
    }

    public override bool CanWrite
    {
        get
        {
            return (this.transformerStream == null ? false : this.transformerStream.CanWrite);
        }
    }

    public override long Length
    {
        get
        {
            return (this.transformerStream == null ? 0 : this.transformerStream.Length);
        }
    }

    public override long Position
    {
        get
        {
            return (this.transformerStream == null ? 0 : this.transformerStream.Position);
        }
        set
        {
            if (this.transformerStream != null)
            {
                this.transformerStream.Position = value;
            }
        }
    }

    public override void Close()
    {
        if (this.transformerStream != null)
        {
            this.transformerStream.Close();
        }

        if (this.stream != null)
        {
            this.stream.Close();
        }
    }

    public override void Flush()
    {
        if (this.transformerStream != null)
        {
            this.transformerStream.Flush();
        }
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        if (this.transformerStream != null)
        {
            return this.transformerStream.Read(buffer, offset, count);
        }

        return 0;
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        if (this.transformerStream != null)
        {
            this.transformerStream.Write(buffer, offset, count);
        }
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        if (this.transformerStream != null)
        {
            return this.transformerStream.Seek(offset, origin);
        }

        return 0;
    }

    public override void SetLength(long value)
    {
        if (this.transformerStream != null)
        {
            this.transformerStream.SetLength(value);
        }
    }

    /// <summary>
    /// Close runs first, so both streams are closed before they are disposed. Nulling the fields
    /// afterwards makes later member calls fall back to their defaults and lets a repeated call
    /// skip objects already released.
    /// </summary>
    void IDisposable.Dispose()
    {
        this.Close();

        if (this.transformerStream != null)
        {
            this.transformerStream.Dispose();
            this.transformerStream = null;
        }

        if (this.decryptor != null)
        {
            this.decryptor.Dispose();
            this.decryptor = null;
        }

        if (this.stream != null)
        {
            this.stream.Dispose();
            this.stream = null;
        }

    }
}
