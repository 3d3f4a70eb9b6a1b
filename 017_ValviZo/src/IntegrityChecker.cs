/*
 * Produces a 64-bit value from this assembly's identity and from the metadata tokens of its own
 * nested types, computes it once and keeps it encrypted between calls. ComputeIntegrity hashes the
 * public key token, the UTF-16 assembly name, and interleaved bytes of a type token and a seed,
 * then stores the result through TeaCipher. Later calls only decrypt the stored value. The seed
 * comes from a chain of TokenSeed classes that mix type tokens through TokenMixer. Each gated
 * entry point first checks the call stack for a caller in this same assembly; if the check fails,
 * it returns a fixed value or does nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

internal static class IntegrityChecker
{
	/// <summary>
	/// Starts out holding an encrypted 0, which ComputeIntegrity reads as "not computed yet"; the
	/// same instance is also the lock object.
	/// </summary>
	private static TeaCipher cachedValue = new TeaCipher();

	/// <summary>
	/// NoInlining keeps this method as its own stack frame, and CheckCallerFrame's fixed frame
	/// depth depends on that. Callers from another assembly, or callers that fail the stack check,
	/// get 0.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static long ComputeIntegrity()
	{
		if (Assembly.GetCallingAssembly() != typeof(IntegrityChecker).Assembly || !IsTrustedCaller())
		{
			return 0L;
		}
		lock (cachedValue)
		{
			// Decrypt returns what the last Encrypt stored, so the first call sees 0 and computes
			// the hash. A hash that itself came out as 0 would be computed again on every call.
			long num = cachedValue.Decrypt();
			if (num == 0L)
			{
				Assembly executingAssembly = Assembly.GetExecutingAssembly();
				List<byte> list = new List<byte>();
				AssemblyName name;
				try
				{
					name = executingAssembly.GetName();
				}
				catch
				{
					name = new AssemblyName(executingAssembly.FullName);
				}
				byte[] publicKeyToken = name.GetPublicKeyToken();
				// An empty token counts the same as no token, so an assembly without one adds only
				// its name bytes.
				if (publicKeyToken != null && publicKeyToken.Length == 0)
				{
					publicKeyToken = null;
				}
				if (publicKeyToken != null)
				{
					list.AddRange(publicKeyToken);
				}
				list.AddRange(Encoding.Unicode.GetBytes(name.Name));
				int metadataToken = GetMetadataToken(typeof(IntegrityChecker));
				int seed = TokenSeedSix.ComputeSeedSix();
				// The token and seed bytes alternate rather than being appended one value after
				// the other, with different byte positions taken from each.
				list.Add((byte)(metadataToken >> 24));
				list.Add((byte)(seed >> 16));
				list.Add((byte)(metadataToken >> 8));
				list.Add((byte)seed);
				list.Add((byte)(metadataToken >> 16));
				list.Add((byte)(seed >> 8));
				list.Add((byte)metadataToken);
				list.Add((byte)(seed >> 24));
				int count = list.Count;
				ulong hash = 0uL;
				// Each byte is added and then shifted and XOR-mixed into the 64-bit state; its
				// list entry is set to zero right after use.
				for (int i = 0; i != count; i++)
				{
					hash += list[i];
					hash += hash << 20;
					hash ^= hash >> 12;
					list[i] = 0;
				}
				// Final mixing steps and a fixed XOR produce the value that gets cached.
				hash += hash << 6;
				hash ^= hash >> 22;
				hash += hash << 30;
				num = (long)hash;
				num ^= -3985974825480710582L;
				cachedValue.Encrypt(num);
			}
			return num;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static bool IsTrustedCaller()
	{
		if (!CheckCallerFrame())
		{
			return false;
		}
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static bool CheckCallerFrame()
	{
		// Frame 0 is this method, frame 1 is IsTrustedCaller and frame 2 is the gated method
		// (ComputeIntegrity, Decrypt or Encrypt), so frame 3 is whoever called that method. The
		// NoInlining attributes keep this count valid.
		StackTrace stackTrace = new StackTrace();
		StackFrame frame = stackTrace.GetFrame(3);
		MethodBase method = frame == null ? null : frame.GetMethod();
		Type type = method == null ? null : method.DeclaringType;
		// A frame whose declaring type is RuntimeMethodHandle is rejected. So is a missing frame
		// or method, and so is a type from another assembly.
		if (type == typeof(RuntimeMethodHandle))
		{
			return false;
		}
		if (type == null)
		{
			return false;
		}
		if (type.Assembly != typeof(IntegrityChecker).Assembly)
		{
			return false;
		}
		return true;
	}

	private static int GetMetadataToken(Type type)
	{
		return type.MetadataToken;
	}

	private static class TokenMixer
	{
		internal static int CombineSeeds(int first, int second)
		{
			// Subtraction binds tighter than XOR, so this reads first ^ (second - constant).
			return first ^ second - 2117549883;
		}

		internal static int RotateSeeds(int first, int second)
		{
			// Reads as (first - c1) ^ (second - c2).
			return first - 1608708809 ^ second - 643449290;
		}

		internal static int FoldSeeds(int first, int second)
		{
			// Reads as first ^ ((second - c) ^ (first - second)).
			return first ^ (second - 1081107942 ^ first - second);
		}
	}

	private sealed class TokenSeedOne
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ComputeSeedOne()
		{
			// Calls ComputeSeedFive, which reaches Four, Three and Two. Two uses only type tokens,
			// so the recursion ends there and every seed is fixed for a given set of type tokens.
			return TokenMixer.CombineSeeds(GetMetadataToken(typeof(TokenSeedOne)), TokenMixer.FoldSeeds(TokenMixer.RotateSeeds(GetMetadataToken(typeof(TokenSeedFive)), GetMetadataToken(typeof(TokenSeedSix))), TokenMixer.FoldSeeds(GetMetadataToken(typeof(TokenSeedFour)) ^ 1580590233, TokenSeedFive.ComputeSeedFive())));
		}
	}

	private sealed class TokenSeedTwo
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ComputeSeedTwo()
		{
			return TokenMixer.FoldSeeds(GetMetadataToken(typeof(TokenSeedTwo)), TokenMixer.CombineSeeds(GetMetadataToken(typeof(TokenSeedSix)), TokenMixer.RotateSeeds(GetMetadataToken(typeof(TokenSeedThree)), TokenMixer.FoldSeeds(GetMetadataToken(typeof(TokenSeedFour)), TokenMixer.CombineSeeds(GetMetadataToken(typeof(TokenSeedFive)), GetMetadataToken(typeof(TokenSeedOne)))))));
		}
	}

	private sealed class TokenSeedThree
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ComputeSeedThree()
		{
			return TokenMixer.CombineSeeds(GetMetadataToken(typeof(TokenSeedFour)), GetMetadataToken(typeof(TokenSeedTwo)) ^ TokenMixer.RotateSeeds(GetMetadataToken(typeof(TokenSeedThree)), TokenMixer.FoldSeeds(GetMetadataToken(typeof(TokenSeedOne)), TokenSeedTwo.ComputeSeedTwo())));
		}
	}

	private sealed class TokenSeedFour
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ComputeSeedFour()
		{
			return TokenMixer.FoldSeeds(TokenMixer.CombineSeeds(TokenSeedThree.ComputeSeedThree() ^ 527758446, GetMetadataToken(typeof(TokenSeedTwo))), TokenMixer.RotateSeeds(GetMetadataToken(typeof(TokenSeedSix)) ^ GetMetadataToken(typeof(TokenSeedOne)), 1068037969));
		}
	}

	/// <summary>
	/// Holds one 64-bit value as two encrypted 32-bit halves, using an XTEA-style 32-round cipher
	/// with a fixed four-word key. Decrypt runs the rounds in reverse order from a fixed starting
	/// sum.
	/// </summary>
	private sealed class TeaCipher
	{
		private int low;

		private int high;

		internal TeaCipher()
		{
			// Runs during the static field initialiser; storing an encrypted 0 here is what makes
			// ComputeIntegrity's first Decrypt return 0.
			Encrypt(0L);
		}

		private static int[] CreateKey()
		{
			// A new array is made on each call, so zeroing it after use does not affect later
			// calls.
			return new int[] { 0x01020304, 0x05060708, 0x090A0B0C, 0x0D0E0F10 };
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal long Decrypt()
		{
			// Callers from another assembly, or callers that fail the stack check, get a fixed
			// constant instead of the stored value.
			if (Assembly.GetCallingAssembly() != typeof(TeaCipher).Assembly)
			{
				return 2918384L;
			}
			if (!IntegrityChecker.IsTrustedCaller())
			{
				return 2918384L;
			}
			int[] key = CreateKey();
			int v0 = low;
			int v1 = high;
			int delta = -1640531527;
			int sum = -957401312;
			for (int round = 0; round != 32; round++)
			{
				v1 -= (v0 << 4 ^ v0 >> 5) + v0 ^ sum + key[sum >> 11 & 3];
				sum -= delta;
				v0 -= (v1 << 4 ^ v1 >> 5) + v1 ^ sum + key[sum & 3];
			}
			for (int i = 0; i != 4; i++)
			{
				key[i] = 0;
			}
			// v1 becomes the high half and v0 the low half; the uint cast stops a negative v0 from
			// sign-extending over the high bits.
			ulong result = (ulong)v1 << 32;
			result |= (uint)v0;
			return (long)result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Encrypt(long value)
		{
			// Callers that fail the checks are ignored without notice, and the previous halves
			// stay as they were.
			if (Assembly.GetCallingAssembly() != typeof(TeaCipher).Assembly)
			{
				return;
			}
			if (!IntegrityChecker.IsTrustedCaller())
			{
				return;
			}
			int[] key = CreateKey();
			int delta = -1640531527;
			// The low 32 bits go to v0 and the high 32 bits to v1, which matches how Decrypt puts
			// them back together.
			int v0 = (int)value;
			int v1 = (int)(value >> 32);
			int sum = 0;
			for (int round = 0; round != 32; round++)
			{
				v0 += (v1 << 4 ^ v1 >> 5) + v1 ^ sum + key[sum & 3];
				sum += delta;
				v1 += (v0 << 4 ^ v0 >> 5) + v0 ^ sum + key[sum >> 11 & 3];
			}
			for (int i = 0; i != 4; i++)
			{
				key[i] = 0;
			}
			low = v0;
			high = v1;
		}
	}

	private sealed class TokenSeedFive
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ComputeSeedFive()
		{
			return TokenMixer.RotateSeeds(TokenMixer.RotateSeeds(TokenSeedFour.ComputeSeedFour(), TokenMixer.CombineSeeds(GetMetadataToken(typeof(TokenSeedFive)), TokenSeedThree.ComputeSeedThree())), GetMetadataToken(typeof(TokenSeedOne)));
		}
	}

	private sealed class TokenSeedSix
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ComputeSeedSix()
		{
			return TokenMixer.FoldSeeds(TokenMixer.RotateSeeds(GetMetadataToken(typeof(TokenSeedThree)), TokenMixer.FoldSeeds(GetMetadataToken(typeof(TokenSeedSix)), GetMetadataToken(typeof(TokenSeedFive)))), TokenSeedOne.ComputeSeedOne());
		}
	}
}
