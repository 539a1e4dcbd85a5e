/*
 * Text and animation helpers for tk2d. GetStringLength measures text from the font's glyph
 * advances, spacing and kerning. ScaleToFitUniform shrinks a mesh to a width, and the word-wrap
 * methods break text into lines that fit a width, both using that measurement. Clone copies sprite
 * animations onto another object. Any change to the measurement alters both fitting and wrapping.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;

namespace EVDAFEN
{
	public static class tk2dExtensions
	{
		private const float ScaleSteps = 8f;
		
		public static void ScaleToFit(this tk2dTextMesh pTargetMesh, float pMaximumWidth)
		{
			ScaleToFitUniform(pTargetMesh, pMaximumWidth);
		}
		
		public static void ScaleToFitUniform(this tk2dTextMesh pTargetMesh, float pMaximumWidth)
		{
			// A width of zero or less means no limit: the mesh is reset to unit scale, just as
			// when the text already fits.
			if (pMaximumWidth > 0)
			{
				float stringLength = GetStringLength(pTargetMesh);
				
				if (stringLength > pMaximumWidth)
				{
					// Multiplying by 8 and then dividing by 8 gives the same value back, so the
					// scale is exactly width over length. For a 200-wide string and a limit of
					// 150, both axes scale to 0.75.
					float scale = (pMaximumWidth / stringLength) * ScaleSteps / ScaleSteps;
					pTargetMesh.scale = new Vector3(scale, scale, 1);
				}
				else
				{
					pTargetMesh.scale = Vector3.one;
				}
			}
			else
			{
				pTargetMesh.scale = Vector3.one;
			}
		}
		
		public static void WordWrap(this tk2dTextMesh pTargetMesh, float pMaximumLineWidth)
		{
			// Wraps the mesh's current text, so calling this again re-wraps text that is already
			// wrapped.
			pTargetMesh.text = GetWordWrappedString(pTargetMesh.text, pTargetMesh, pMaximumLineWidth);
			pTargetMesh.Commit();
		}
		
		public static string GetWordWrappedString(string pText, tk2dTextMesh pTargetMesh, float pMaximumLineWidth)
		{
			// Each existing line break is kept, and each paragraph is wrapped on its own.
			string[] paragraphs = pText.Split('\n');
			StringBuilder result = new StringBuilder(pText.Length + 10);
			
			for (int i = 0; i < paragraphs.Length; ++i)
			{
				WordWrapInternal(paragraphs[i], pTargetMesh, pMaximumLineWidth, result);
				result.AppendLine();
			}
			
			// Trim drops the final line ending and the space each word leaves behind, but it also
			// strips any leading whitespace from the first line.
			return result.ToString().Trim();
		}
		
		private static void WordWrapInternal(string pText, tk2dTextMesh pTargetMesh, float pMaximumLineWidth,
			StringBuilder pBuilder)
		{
			float remainingLineWidth = pMaximumLineWidth;
			
			// Tabs and newlines split words like spaces do. Two spaces in a row give an empty word
			// that still costs one space width.
			string[] words = pText.Split(new char[] { ' ', '\t', '\n' });
			float spaceLength = GetStringLength(pTargetMesh.font, pTargetMesh.Spacing, " ");
			
			foreach (string word in words)
			{
				float wordLength = GetStringLength(pTargetMesh.font, pTargetMesh.Spacing, word);
				
				// A word that no longer fits together with one space starts a new line. A word
				// wider than the whole line still gets a line of its own, which drives
				// remainingLineWidth negative, so the next word breaks too.
				if (wordLength + spaceLength > remainingLineWidth)
				{
					pBuilder.Append('\n');
					// The new line's budget subtracts the word but not its trailing space.
					remainingLineWidth = pMaximumLineWidth - wordLength;
				}
				else
				{
					remainingLineWidth -= wordLength + spaceLength;
				}
				pBuilder.Append(word).Append(" ");
			}
		}
		
		public static float GetStringLength(tk2dTextMesh pTextMesh)
		{
			return GetStringLength(pTextMesh.font, pTextMesh.Spacing, pTextMesh.text);
		}
		
		/// <summary>
		/// Sums each character's advance plus spacing, plus kerning between neighbouring
		/// characters. Characters the font lacks are skipped. For "AB" the result is advance(A) +
		/// advance(B) + 2 * spacing + kerning(A, B).
		/// </summary>
		private static float GetStringLength(tk2dFontData pFont, float pSpacing, string pText)
		{
			float curStringLength = 0;
			tk2dFontChar charInfo;
			
			for (int i = 0; i < pText.Length; i++)
			{
		        int c = (int)pText[i];
				// A font looks up characters either in a dictionary keyed by character code or in
				// an array indexed by it. Codes past the end of the array count as zero width.
				if (pFont.useDictionary)
				{
					if (!pFont.charDict.TryGetValue(c, out charInfo))
						continue;
				}
				else
				{
					if (c >= pFont.chars.Length)
						continue;
					
					charInfo = pFont.chars[c];
				}

				curStringLength += charInfo.advance + pSpacing;
				if (i < pText.Length - 1) 
				{
					curStringLength += pFont.GetKerning(c, (int)pText[i + 1]);
				}
			}
			
			return curStringLength;
		}

		/// <summary>
		/// Adds a new tk2dSpriteAnimation to pOntoObject and fills it with new clip and frame
		/// objects copied from the source, so replacing clips or frames on the copy leaves the
		/// source arrays unchanged.
		/// </summary>
		public static tk2dSpriteAnimation Clone(this tk2dSpriteAnimation pAnimation, GameObject pOntoObject)
		{
			if (pAnimation == null)
				throw new ArgumentNullException("pAnimation");
			if (pOntoObject == null)
				throw new ArgumentNullException("pOntoObject");
			
			tk2dSpriteAnimation anim = pOntoObject.AddComponent<tk2dSpriteAnimation>();
			anim.clips = new tk2dSpriteAnimationClip[pAnimation.clips.Length];
			for (int i = 0; i < anim.clips.Length; ++i)
			{
				anim.clips[i] = pAnimation.clips[i].Clone();
			}
			return anim;
		}
		
		public static tk2dSpriteAnimationClip Clone(this tk2dSpriteAnimationClip pClip)
		{
			if (pClip == null)
				throw new ArgumentNullException("pClip");
			
			// Copies name, fps, loopStart and wrapMode, then builds one new frame per source frame
			// and fills it with CopyFrom. Any other clip fields keep their defaults.
			tk2dSpriteAnimationClip clip = new tk2dSpriteAnimationClip
			{
				name = pClip.name,
				fps = pClip.fps,
				loopStart = pClip.loopStart,
				wrapMode = pClip.wrapMode
			};
			clip.frames = new tk2dSpriteAnimationFrame[pClip.frames.Length];
			for (int i = 0; i < clip.frames.Length; ++i)
			{
				clip.frames[i] = new tk2dSpriteAnimationFrame();
				clip.frames[i].CopyFrom(pClip.frames[i]);
			}
			return clip;
		}
	}
}
