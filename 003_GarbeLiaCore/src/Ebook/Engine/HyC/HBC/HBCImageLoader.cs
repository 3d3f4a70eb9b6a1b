/*
 * Loads image data either from a plain file or from an entry inside a container file, where a path
 * such as book.hbc#img/01.jpg names both the container and the entry. Every loader uses SplitPath
 * for that split. For a container entry, the stream is made seekable and its first bytes are
 * checked. A stream that starts with "SD" is parsed as a page descriptor that composes several
 * pictures into one image. Any other stream is rewound and handed back for the caller to append
 * and dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using GarbeLia.Core.Ebook;
using GarbeLia.Core.Ebook.Reader;

namespace GarbeLia.Core.Ebook.Engine.HyC.HBC
{
	/// <summary>画像の読み込み</summary>
	class HBCImageLoader
	{
		/// <summary>内部パストークンであればfileとinnerに分割する</summary>
		public static void SplitPath(string desc, out string file, out string inner)
		{
			file = desc;
			inner = null;

			// Matching is done on an uppercased copy, so the extension check ignores case.
			// Example: "C:\a\book.hbc#img/01.jpg" finds i at ".hbc" and gives file "C:\a\book.hbc"
			// (i + 4 keeps the extension) and inner "img/01.jpg" (i + 5 skips the '#').
			if(desc.ToUpper().Contains(".HBC#") || desc.ToUpper().Contains(".HBA#") ||
			   desc.ToUpper().Contains(".KBE#") || desc.ToUpper().Contains(".IBE#")) {
				// The extensions are tried in a fixed order, so in a path holding both .HBA# and
				// .HBC#, the last .HBA# wins regardless of position.
				int i = desc.ToUpper().LastIndexOf(".HBA#");
				if(i < 0) i = desc.ToUpper().LastIndexOf(".HBC#");
				if(i < 0) i = desc.ToUpper().LastIndexOf(".KBE#");
				if(i < 0) i = desc.ToUpper().LastIndexOf(".IBE#");

				file = desc.Substring(0, i + 4);
				inner = desc.Substring(i + 5);
			}
		}

		// ファイルから画像を読み込む
		public static byte[] LoadImageBytesFromFile(string desc)
		{
			// Any failure, including a missing file or entry, ends in the empty catch, and the
			// method returns null.
			try {
				string file, inner;
				SplitPath(desc, out file, out inner);
				if(inner == null) {
					return System.IO.File.ReadAllBytes(file);
				} else {
					using(var s = ReaderFactoryProvider.Factory.Create(file)[inner].OpenStream()) {
						var ms = new System.IO.MemoryStream();
						s.CopyTo(ms);
						return ms.ToArray();
					}
				}
			} catch {
			}
			return null;
		}

		public static void LoadFromFile(string desc, IHBCImage image, int decodePixelWidth, int decodePixelHeight)
		{
			System.IO.Stream imageStream;
			LoadFromFile(desc, image, out imageStream);
			// imageStream is null when the image was already appended from a plain file or from a
			// descriptor, so the decode size applies only to the stream case.
			if(imageStream != null) {
				try {
					image.AppendFromStream(imageStream, decodePixelWidth, decodePixelHeight);
				} finally {
					if(imageStream != null) { imageStream.Dispose(); }
				}
			}
		}

		// ファイルから画像を読み込む
		public static void LoadFromFile(string desc, IHBCImage image, out System.IO.Stream imageStream)
		{
			imageStream = null;

			string file, inner;
			SplitPath(desc, out file, out inner);
			if(inner == null) {
				image.AppendFromFile(file);
			} else {
				System.IO.Stream inputStream = null;
				try {
					var hyfs = ReaderFactoryProvider.Factory.Create(file);
					inputStream = hyfs[inner].OpenStream();

					System.IO.Stream seekableStream = null;
					// Both the descriptor parser and the rewind below need Seek, Position and
					// Length.
					ConvertSeekableStream(inputStream, out seekableStream);
					if(seekableStream != null) {
						inputStream.Dispose();
						inputStream = seekableStream;
					}

					byte[] b = new byte[8];
					// Reading the eight header bytes also leaves the stream where the descriptor
					// fields begin.
					inputStream.Read(b, 0, 8);
					if(b[0] == 0x53 && b[1] == 0x44) {                                        // "SD"
						ReadImageFromPageDescriporStream(inputStream, hyfs, image);
					} else {
						inputStream.Seek(0, SeekOrigin.Begin);

						// 必要に応じて、呼び出し側で破棄
						imageStream = inputStream;
						// Clearing the local keeps the finally block from disposing a stream the
						// caller now owns.
						inputStream = null;
					}
				} finally {
					if(inputStream != null) { inputStream.Dispose(); }
				}
			}
		}

		// 圧縮ストリームはシーク不能なので、メモリストリームに入れ替える
		private static void ConvertSeekableStream(System.IO.Stream stream, out System.IO.Stream seekableStream)
		{
			seekableStream = null;
			bool seekable = false;
			// A stream that reports CanSeek but throws NotImplementedException on Seek counts as
			// unseekable. When seeking works, seekableStream stays null and the caller keeps the
			// original stream.
			if(stream.CanSeek) {
				try {
					stream.Seek(0, System.IO.SeekOrigin.Begin);
					seekable = true;
				} catch(NotImplementedException) {
				}
			}

			if(!seekable) {
				var ms = new System.IO.MemoryStream();
				stream.CopyTo(ms);
				ms.Seek(0, System.IO.SeekOrigin.Begin);
				seekableStream = ms;
			}
		}

		private static void ReadImageFromPageDescriporStream(System.IO.Stream stm, IReader reader, IHBCImage image)
		{
			// All numbers are big-endian. After the panel count, eight bytes are skipped, followed
			// by the composite width and height, two unused values and the picture count.
			int numberOfPanels = GetInt16(stm);
			if(numberOfPanels < 1) return;

			stm.Seek(8, SeekOrigin.Current);
			int compositeWidth = GetInt16(stm);
			int compositeHeight = GetInt16(stm);
			GetInt16(stm);
			GetInt16(stm);
			int numberOfPics = GetInt16(stm);

			image.Create(compositeWidth, compositeHeight);
			for(int c = 0; c < numberOfPics; c += 1) {
				int pwidth = GetInt16(stm);
				GetInt16(stm);
				GetInt16(stm);
				int pheight = GetInt16(stm);
				int filetype = GetInt16(stm);
				GetInt32(stm);

				int lengthOfPixelBuffer = GetInt32(stm);
				// Stops on a negative length or on one larger than the bytes left. Four
				// end-of-stream bytes read as 0xFF make the length -1, which this check rejects.
				if(lengthOfPixelBuffer < 0 || lengthOfPixelBuffer > stm.Length - stm.Position) return;
				byte[] pixelBuffer = new byte[lengthOfPixelBuffer];
				stm.Read(pixelBuffer, 0, lengthOfPixelBuffer);

				// Type 16 carries the picture bytes inline. Type 0 carries a UTF-8 entry name,
				// which is looked up in the same container and otherwise opened as a file path.
				// Buffers of any other type are read and skipped. Each picture uses its own width
				// but the composite height.
				if(filetype == 16) {
					using(var dataStream = new System.IO.MemoryStream(pixelBuffer, false)) {
						image.AppendFromStream(dataStream, pwidth, pheight, pwidth, compositeHeight);
					}
				}
				if(filetype == 0) {
					var entryname = System.Text.Encoding.UTF8.GetString(pixelBuffer);
					if(reader.ContainsEntry(entryname)) {
						using(var dataStream = reader[entryname].OpenStream()) {
							image.AppendFromStream(dataStream, pwidth, pheight, pwidth, compositeHeight);
						}
					} else {
						image.AppendFromFile(System.Text.Encoding.UTF8.GetString(pixelBuffer), pwidth, pheight, pwidth, compositeHeight);
					}
				}
			}
		}
		/// <summary>
		/// At end of stream ReadByte returns -1, which the mask turns into 0xFF. Example: bytes
		/// 0x01 0x2C give 300.
		/// </summary>
		private static int GetInt16(System.IO.Stream s) { return (int)((s.ReadByte() & 0xff) << 8 | (s.ReadByte() & 0xff)); }
		private static int GetInt32(System.IO.Stream s) {
			int b3 = s.ReadByte() & 0xff;
			int b2 = s.ReadByte() & 0xff;
			int b1 = s.ReadByte() & 0xff;
			int b0 = s.ReadByte() & 0xff;
			return (int)(b3 << 24 | b2 << 16 | b1 << 8 | b0);
		}
	}
}
