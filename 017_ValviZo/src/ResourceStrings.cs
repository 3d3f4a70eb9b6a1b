/*
 * Returns strings by integer id, decoding them from an embedded resource stream and caching the
 * results. The static constructor records what kind of code triggered type initialisation and
 * turns that into callerSeed. On its first cache miss, LoadString opens the resource, reads a
 * header that fixes the key layout, and builds a table seed from callerSeed, constants and
 * IntegrityChecker's value. For each id it works out a stream position and reads a key and a flags
 * word. A redirect sends it on to another id. Otherwise it unmasks the payload, decompresses it if
 * needed, decodes it as single-byte or UTF-16 text, then interns and caches the result.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Text;

internal static partial class ResourceStrings
{
	/// <summary>
	/// Decoded strings by id; also serves as the lock for LoadString.
	/// </summary>
	private static StringTable cache;

	/// <summary>
	/// Null until the first cache miss, and null again after the stream is closed; either way the
	/// next miss repeats the whole initialisation.
	/// </summary>
	private static ResourceStreamReader reader;

	/// <summary>
	/// A single key used for every entry when the header supplies one; when null, keys are read per
	/// entry.
	/// </summary>
	private static byte[] sharedKey;

	/// <summary>
	/// The per-entry key length shared by all entries, or -1 when each entry stores its own length.
	/// </summary>
	private static short keyLength;

	/// <summary>
	/// Collects constant and stack-derived bits during initialisation; particular end values choose
	/// the marker result, the token XOR and the single-byte path.
	/// </summary>
	private static int state;

	private static byte[] publicKeyToken;

	private static int seed;

	/// <summary>
	/// Set by the static constructor, folded into the table seed during initialisation, then set to
	/// 0.
	/// </summary>
	private static int callerSeed;

	private static CallerKind callerKind;

	/// <summary>
	/// The StackTrace skips this constructor, so frame 0 is the code that triggered type
	/// initialisation. Its kind goes into callerKind, and a matching constant goes into callerSeed.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	static ResourceStrings()
	{
		int baseValue = 744594700;
		int offset = -369181816 + baseValue;
		// The capacity comes from constant arithmetic; StringTable rounds it up to a power of two
		// that is at least twice that value.
		cache = new StringTable((-973197037 ^ baseValue) + offset);
		int skip = 1;
		StackTrace trace = new StackTrace(skip, false);
		skip--;
		StackFrame frame = trace.GetFrame(skip);
		int check = -~~-(-~-~~(1835581992 - baseValue - offset)) ^ -~-~~-~-(-~~(baseValue ^ -683382908 ^ offset));
		MethodBase method = frame == null ? null : frame.GetMethod();
		if (frame != null)
		{
			check ^= -~-~-~~-~(baseValue + -1434187167 + offset);
		}
		Type caller = method == null ? null : method.DeclaringType;
		// There are four exclusive cases: reflection, no frame or method, another assembly, and
		// this assembly. Each one sets its own CallerKind flag and XORs a different constant into
		// check.
		if (caller == typeof(RuntimeMethodHandle))
		{
			check ^= (1120008383 - baseValue ^ offset) + skip;
			callerKind |= CallerKind.Reflection;
		}
		else if (caller == null)
		{
			callerKind = CallerKind.NoCaller | callerKind;
			check ^= -~-~~-(-~-~~((977165036 ^ baseValue) - offset));
		}
		else if (caller.Assembly != typeof(ResourceStrings).Assembly)
		{
			callerKind = CallerKind.OtherAssembly | callerKind;
			check ^= 283676017 + baseValue ^ offset;
		}
		else
		{
			callerKind = CallerKind.SameAssembly | callerKind;
			check ^= -~-~~-(-~~((baseValue ^ 977168317) - offset)) - skip;
		}
		callerSeed = check + callerSeed;
	}

	/// <summary>
	/// Expands a stream of literal bytes and back-references into target, starting at
	/// source[offset], until target is full.
	/// </summary>
	private static void Decompress(byte[] source, int offset, byte[] target)
	{
		int written = 0;
		int flagBits = 0;
		int bit = 128;
		int length = target.Length;
		while (written < length)
		{
			// bit starts at 128, so the first pass shifts it to 256 and reads a flag byte. Each
			// flag byte then covers the next eight items, lowest bit first.
			if ((bit <<= 1) == 256)
			{
				bit = 1;
				flagBits = source[offset++];
			}
			if ((flagBits & bit) != 0)
			{
				// Example: bytes 0x08 0x02 give count (0x08 >> 2) + 3 = 5 and distance 0x0802 &
				// 1023 = 2, so five bytes are copied starting two back. Counts run from 3 to 66
				// and distances from 0 to 1023.
				int count = (source[offset] >> 2) + 3;
				int distance = (source[offset] << 8 | source[offset + 1]) & 1023;
				offset += 2;
				int from = written - distance;
				// A reference that points before the start of the output stops decoding and leaves
				// the remaining target bytes at zero.
				if (from < 0)
				{
					return;
				}
				// Copying byte by byte lets a short distance repeat a run; for example, distance 1
				// repeats the last byte count times. Copying stops at the target length.
				while (--count >= 0 && written < length)
				{
					target[written++] = target[from++];
				}
			}
			else
			{
				target[written++] = source[offset++];
			}
		}
	}

	/// <summary>
	/// Every lookup is serialised on cache, because each miss moves the reader's position and may
	/// change the shared fields.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static string LoadString(int id)
	{
		int key = -532945807;
		int mask = -2018884231 ^ key;
		lock (cache)
		{
			string text;
			int tableSeed;
			byte[] entryKey;
			int flags;
			while (true)
			{
				// An id already in the cache returns immediately, without touching the stream.
				text = cache.Find(id);
				if (text != null)
				{
					return text;
				}
				if (reader == null)
				{
					Assembly executingAssembly = Assembly.GetExecutingAssembly();
					state |= 1204099067 - key ^ mask;
					StringBuilder resourceName = new StringBuilder();
					int chars = (1482005363 ^ key) + mask;
					// The resource name is built from characters taken from the low and high
					// halves of computed ints.
					resourceName.Append((char)chars).Append((char)(chars >> 16));
					chars = -1487545192 + key - mask;
					resourceName.Append((char)(chars >> 16)).Append((char)chars);
					chars = 668427644 - key ^ mask;
					resourceName.Append((char)chars).Append((char)(chars >> 16));
					chars = -667706742 + key + mask;
					resourceName.Append((char)chars).Append((char)(chars >> 16));
					chars = (key ^ -2018892446) - mask;
					resourceName.Append((char)chars);
					Stream stream = executingAssembly.GetManifestResourceStream(resourceName.ToString());
					int depth = 1;
					StackTrace trace = new StackTrace(depth, false);
					// The same kind of caller inspection the static constructor does, applied here
					// to LoadString's caller and feeding constants into state.
					state ^= -1204644915 + key + mask | depth;
					depth--;
					StackFrame frame = trace.GetFrame(depth);
					MethodBase method = frame == null ? null : frame.GetMethod();
					state ^= depth + (key ^ -2018884103 ^ mask);
					Type caller = method == null ? null : method.DeclaringType;
					if (frame == null)
					{
						state ^= key + -2024204982 - mask;
					}
					bool suspicious = caller == typeof(RuntimeMethodHandle);
					state ^= (2018884585 ^ key) + mask;
					if (!suspicious)
					{
						suspicious = caller == null;
						if (suspicious)
						{
							state ^= -2024336086 + key ^ mask;
						}
					}
					if (suspicious == (trace != null))
					{
						state = 32 ^ state;
					}
					state ^= 2024430799 - key + mask | depth + 1;
					reader = new ResourceStreamReader(stream);
					// The first header short selects the key layout. A value of 0 means a second
					// short follows, giving the per-entry key length. Any other value is the
					// length of one shared key, which is read right away.
					short headerLength = (short)(reader.ReadInt16() ^ (short)(-~-~-~~-~(key + -2024394510 - mask)));
					if (headerLength == 0)
					{
						keyLength = (short)(reader.ReadInt16() ^ (short)(-~-~~-~-(-~~((key ^ 2018892299) + mask))));
					}
					else
					{
						sharedKey = reader.ReadBytes(headerLength);
					}
					AssemblyName assemblyName;
					try
					{
						assemblyName = executingAssembly.GetName();
					}
					catch
					{
						assemblyName = new AssemblyName(executingAssembly.FullName);
					}
					publicKeyToken = assemblyName.GetPublicKeyToken();
					if (publicKeyToken != null && publicKeyToken.Length == 0)
					{
						publicKeyToken = null;
					}
					tableSeed = callerSeed;
					tableSeed ^= key + -32162602 - mask;
					callerSeed = 0;
					// The low 32 bits of the integrity value go into the table seed, so entry
					// positions and keys depend on IntegrityChecker's result.
					long integrity = IntegrityChecker.ComputeIntegrity();
					tableSeed ^= (int)(uint)integrity;
					tableSeed ^= -2015028353 - key + mask;
					tableSeed ^= ~-~-(-~~-~(key + -1096857050 - mask));
					state = state & -2002107685 - key + mask ^ (-2024417509 + key ^ mask);
					// Saved so that later calls, which skip initialisation while the reader is
					// still open, use the same table seed.
					seed = tableSeed;
					if (((int)callerKind & -~~-~-(-~-~~(1204651369 - key - mask))) == 0)
					{
						state = key + -2024462783 ^ mask;
					}
				}
				else
				{
					tableSeed = seed;
				}
				// When state ends on one particular value, a fixed three-character string is
				// returned and nothing is read.
				if (state == (key ^ 2018832067) + mask)
				{
					char[] marker = new char[3];
					marker[0] = (char)(1204651457 - key ^ mask);
					marker[1] = '0';
					marker[2] = (char)((key ^ 2018884385) + mask);
					return new string(marker);
				}
				// The entry's byte offset is the id XORed with constants and the table seed.
				int position = id ^ key + 1072302979 - mask ^ tableSeed;
				position ^= (key ^ 1475050073) + mask;
				reader.GetStream().Position = position;
				if (sharedKey != null)
				{
					entryKey = sharedKey;
				}
				else
				{
					short entryKeyLength;
					if (keyLength == -1)
					{
						// With keyLength -1, each entry starts with its own length, which is
						// itself XORed with constants and the entry position.
						entryKeyLength = (short)(reader.ReadInt16() ^ (2024432557 - key ^ mask) ^ position);
					}
					else
					{
						entryKeyLength = keyLength;
					}
					if (entryKeyLength == 0)
					{
						entryKey = null;
					}
					else
					{
						entryKey = reader.ReadBytes(entryKeyLength);
						for (int i = 0; i != entryKey.Length; i++)
						{
							// Each key byte is XORed with one byte of seed, cycling from lowest to
							// highest; byte i uses the byte starting at bit (i & 3) * 8, so i = 5
							// uses the second-lowest byte.
							entryKey[i] ^= (byte)(seed >> ((3 & i) << 3));
						}
					}
				}
				// The flags word is unmasked with the position, constants and the table seed. One
				// exact value marks a redirect entry instead of content.
				flags = reader.ReadInt32() ^ position ^ -~-~~-(-~-~~(-415646348 + key - mask)) ^ tableSeed;
				if (flags != (2018884231 ^ key | mask))
				{
					break;
				}
				// The four redirect bytes, ordered [1],[3],[0],[2] from high to low and XORed with
				// a seed-derived value, give a new id. The loop then looks up that id, checking
				// the cache first, so redirects can chain.
				byte[] redirect = reader.ReadBytes(4);
				id = -1480179042 - key ^ mask ^ tableSeed;
				id = (redirect[2] | redirect[3] << 16 | redirect[0] << 8 | redirect[1] << 24) ^ -id;
			}
			// Three flag bits choose no caching, one byte per character and compression; the bits
			// kept by the mask are the payload length in bytes.
			bool skipCache = (flags & (key ^ 1202341241) - mask) != 0;
			bool singleByte = (flags & (128599417 ^ key) - mask) != 0;
			bool compressed = (flags & key + -667780473 + mask) != 0;
			flags &= -2002107544 - key + mask;
			// The entry key, which may be null, and the raw payload bytes are passed to af.uh, and
			// the returned array is what the later steps work on.
			byte[] data = af.uh(entryKey, reader.ReadBytes(flags));
			// Depending on whether a public key token exists and on state, each payload byte is
			// XORed with token byte i & 7 rotated left by 3 bits; for example, token byte 0x81
			// becomes 0x0C.
			if ((publicKeyToken != null) != (state != (key ^ -2020487681) - mask))
			{
				for (int i = 0; i < flags; i++)
				{
					byte tokenByte = publicKeyToken[7 & i];
					tokenByte = (byte)(tokenByte << 3 | tokenByte >> 5);
					data[i] = (byte)(data[i] ^ tokenByte);
				}
			}
			int check = state - 12;
			byte[] content;
			int contentLength;
			if (!compressed)
			{
				content = data;
				contentLength = flags;
			}
			else
			{
				// A compressed payload starts with its decompressed length, with bytes ordered
				// [1],[0],[3],[2] from high to low. Decompress reads the data after it, from
				// offset 4.
				contentLength = data[2] | data[0] << 16 | data[3] << 8 | data[1] << 24;
				content = new byte[contentLength];
				Decompress(data, 4, content);
			}
			// The single-byte path widens each byte to a char, and it is taken only when check has
			// its expected value. Otherwise the content is decoded as UTF-16.
			if (singleByte && check == 2026032099 - key + mask)
			{
				char[] characters = new char[contentLength];
				for (int i = 0; i < contentLength; i++)
				{
					characters[i] = (char)content[i];
				}
				text = new string(characters);
			}
			else
			{
				text = Encoding.Unicode.GetString(content, 0, content.Length);
			}
			check += (key + -2024424186 ^ mask) + (check & 3) << 5;
			// If check misses its expected value, the text is replaced by a number built from id,
			// flags and check, formatted with a one-character format string.
			if (check != 2026036227 - key + mask)
			{
				int number = id + flags ^ (-2019291151 ^ key) - mask ^ check & (key + -2024423532 ^ mask);
				StringBuilder format = new StringBuilder();
				int formatChar = 2024424385 - key + mask;
				format.Append((char)(byte)formatChar);
				text = number.ToString(format.ToString());
			}
			// The string is interned and cached under the final id. After a redirect that differs
			// from the id the caller passed, so the original id goes through the stream again on
			// later calls.
			if (!skipCache)
			{
				text = string.Intern(text);
				cache.Insert(id, text);
				// Once the cache reaches a set size, the stream, token and shared key are
				// released, and a later miss reopens everything.
				if (cache.GetCount() == (key ^ -2018885174) - mask)
				{
					reader.CloseStream();
					reader = null;
					publicKeyToken = null;
					sharedKey = null;
				}
			}
			return text;
		}
	}

	/// <summary>
	/// A small little-endian reader over the resource stream that uses a 4-byte scratch buffer.
	/// </summary>
	private sealed class ResourceStreamReader
	{
		private Stream stream;

		private byte[] buffer;

		public ResourceStreamReader(Stream input)
		{
			stream = input;
			buffer = new byte[4];
		}

		public Stream GetStream()
		{
			return stream;
		}

		public short ReadInt16()
		{
			FillBuffer(2);
			// Little-endian: the bytes 0x34 0x12 read as 0x1234.
			return (short)(buffer[0] | (buffer[1] << 8));
		}

		public int ReadInt32()
		{
			FillBuffer(4);
			return buffer[0] | (buffer[1] << 8) | (buffer[2] << 16) | (buffer[3] << 24);
		}

		private void ThrowEndOfStream()
		{
			throw new EndOfStreamException();
		}

		/// <summary>
		/// Loops until count bytes have arrived, because Stream.Read may return fewer than asked
		/// for; a read that returns zero throws EndOfStreamException.
		/// </summary>
		private void FillBuffer(int count)
		{
			int i = 0;
			int num;
			if (count == 1)
			{
				num = stream.ReadByte();
				if (num == -1)
				{
					ThrowEndOfStream();
				}
				buffer[0] = (byte)num;
				return;
			}
			do
			{
				num = stream.Read(buffer, i, count - i);
				if (num == 0)
				{
					ThrowEndOfStream();
				}
				i += num;
			}
			while (i < count);
		}

		public void CloseStream()
		{
			Stream current = stream;
			stream = null;
			if (current != null)
			{
				current.Close();
			}
			buffer = null;
		}

		/// <summary>
		/// Unlike FillBuffer, a short stream is not an error here; the result is trimmed to the
		/// bytes actually read. A negative count throws.
		/// </summary>
		public byte[] ReadBytes(int count)
		{
			if (count < 0)
			{
				throw new ArgumentOutOfRangeException();
			}
			byte[] array = new byte[count];
			int num = 0;
			do
			{
				int num2 = stream.Read(array, num, count);
				if (num2 == 0)
				{
					break;
				}
				num += num2;
				count -= num2;
			}
			while (count > 0);
			if (num != array.Length)
			{
				byte[] array2 = new byte[num];
				Buffer.BlockCopy(array, 0, array2, 0, num);
				array = array2;
			}
			return array;
		}
	}

	/// <summary>
	/// An open-addressing hash table from int id to string that uses linear probing. The slot array
	/// length is always a power of two, so key &amp; (length - 1) picks the starting slot. A null
	/// Value marks an empty slot.
	/// </summary>
	internal sealed class StringTable
	{
		private CacheSlot[] slots;

		private int count;

		public StringTable()
		{
			slots = new CacheSlot[16];
		}

		public StringTable(int capacity)
		{
			// Example: capacity 20 doubles to 40, and size goes 16 → 32 → 64. If size overflows to
			// a negative value, it resets to 16.
			int size = 16;
			capacity <<= 1;
			while (size < capacity && size > 0)
			{
				size <<= 1;
			}
			if (size < 0)
			{
				size = 16;
			}
			slots = new CacheSlot[size];
		}

		public int GetCount()
		{
			return count;
		}

		/// <summary>
		/// Doubles the array and reinserts every live entry by its key, then recounts. If doubling
		/// would overflow, the table is left as it is.
		/// </summary>
		private void Grow()
		{
			CacheSlot[] oldSlots = slots;
			int oldLength = oldSlots.Length;
			int newLength = oldLength * 2;
			if (newLength <= 0)
			{
				return;
			}
			CacheSlot[] newSlots = new CacheSlot[newLength];
			int copied = 0;
			for (int i = 0; i < oldLength; i++)
			{
				string value = oldSlots[i].Value;
				if (value != null)
				{
					int slotKey = oldSlots[i].Key;
					int index = slotKey & newLength - 1;
					while (true)
					{
						if (newSlots[index].Value == null)
						{
							newSlots[index].Value = value;
							newSlots[index].Key = slotKey;
							copied++;
							break;
						}
						index++;
						if (index >= newLength)
						{
							index = 0;
						}
					}
				}
			}
			slots = newSlots;
			count = copied;
		}

		/// <summary>
		/// Probes from the key's home slot until the key matches or an empty slot is found. Insert
		/// grows the table before it passes half full, which keeps empty slots available to end the
		/// probe.
		/// </summary>
		public string Find(int key)
		{
			CacheSlot[] current = slots;
			int length = current.Length;
			int index = key & length - 1;
			string result = null;
			while (true)
			{
				if (current[index].Key == key)
				{
					result = current[index].Value;
					break;
				}
				if (current[index].Value == null)
				{
					break;
				}
				index++;
				if (index >= length)
				{
					index = 0;
				}
			}
			return result;
		}

		/// <summary>
		/// An existing key has its value replaced and count stays the same. A new key fills the
		/// first empty slot and calls Grow once count passes half the length, for example on the
		/// 9th insert into 16 slots.
		/// </summary>
		public void Insert(int key, string value)
		{
			CacheSlot[] current = slots;
			int length = current.Length;
			int limit = length >> 1;
			int index = key & length - 1;
			while (true)
			{
				int slotKey = current[index].Key;
				bool empty = current[index].Value == null;
				if (slotKey == key || empty)
				{
					current[index].Value = value;
					if (empty)
					{
						current[index].Key = key;
						count++;
						if (count > limit)
						{
							Grow();
						}
					}
					return;
				}
				index++;
				if (index >= length)
				{
					index = 0;
				}
			}
		}

		internal struct CacheSlot
		{
			public int Key;

			public string Value;
		}
	}
}
