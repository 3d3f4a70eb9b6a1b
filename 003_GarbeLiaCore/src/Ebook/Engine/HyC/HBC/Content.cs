/*
 * Models a book in memory: its metadata and binding direction, an ordered list of episodes, and
 * inside each episode an ordered list of pages, plus selection indices at both levels. Clone
 * builds new objects down through the episode and page lists. Equals compares every field and
 * compares the lists element by element in order, checking list lengths first.
 */
using System;
using System.Collections.Generic;


namespace GarbeLia.Core.Ebook.Engine.HyC.HBC
{
	// コンテンツ、話、頁管理オブジェクト
	internal class Content
	{
		public BindingDirection bindingDirection { get; set; }
		public string title { get; set; }
		public string title_yomi { get; set; }
		public string author { get; set; }
		public string author_yomi { get; set; }
		public string publisher { get; set; }
		public string publisher_yomi { get; set; }
		public string thumbnailFile { get; set; }
		public List<Episode> episodes { get; set; }
		public int selected_episode { get; set; }

		public Content()
		{
			// Sets the binding to right and every string to empty, so Clone and Equals can call
			// methods on them without null checks; selected_episode keeps its default of 0.
			this.bindingDirection = BindingDirection.Right;
			this.title = "";
			this.title_yomi = "";
			this.author = "";
			this.author_yomi = "";
			this.publisher = "";
			this.publisher_yomi = "";
			this.thumbnailFile = "";
			this.episodes = new List<Episode>();
		}
		public Content Clone()
		{
			// Episodes are cloned one by one with ConvertAll, so the copy gets its own list in the
			// same order.
			return new Content() {
				bindingDirection = this.bindingDirection,
				title = (string)this.title.Clone(),
				title_yomi = (string)this.title_yomi.Clone(),
				author = (string)this.author.Clone(),
				author_yomi = (string)this.author_yomi.Clone(),
				publisher = (string)this.publisher.Clone(),
				publisher_yomi = (string)this.publisher_yomi.Clone(),
				thumbnailFile = (string)this.thumbnailFile.Clone(),
				episodes = this.episodes.ConvertAll<Episode>(x => x.Clone()),
				selected_episode = this.selected_episode,
			};
		}
		public bool Equals(Content c)
		{
			// A count mismatch returns early. Otherwise the episodes must match pairwise at the
			// same index, so the same episodes in a different order compare unequal.
			if(this.episodes.Count != c.episodes.Count) {
				return false;
			}
			for(int i = 0; i < this.episodes.Count; i += 1) {
				if(!this.episodes[i].Equals(c.episodes[i])) {
					return false;
				}
			}
			return
				this.bindingDirection == c.bindingDirection &&
				this.thumbnailFile.Equals(c.thumbnailFile) &&
				this.title.Equals(c.title) &&
				this.title_yomi.Equals(c.title_yomi) &&
				this.author.Equals(c.author) &&
				this.author_yomi.Equals(c.author_yomi) &&
				this.publisher.Equals(c.publisher) &&
				this.publisher_yomi.Equals(c.publisher_yomi) &&
				this.selected_episode == c.selected_episode;
		}
	}

	// エピソード
	internal class Episode
	{
		public int episodeNumber { get; set; }
		public string title { get; set; }
		public string title_yomi { get; set; }
		public int coverNum { get; set; }
		public int trailerNum { get; set; }
		public List<Page> pages { get; set; }
		public int selected_page { get; set; }
		/// <summary>
		/// Falls back to a fixed placeholder label when the title is empty or only whitespace; a
		/// non-blank title is returned untrimmed.
		/// </summary>
		public string titleInList { get { return this.title.Trim().Length > 0 ? this.title : "名称未設定"; } }
		
		public Episode()
		{
			this.episodeNumber = 0;
			this.title = "";
			this.title_yomi = "";
			this.coverNum = 0;
			this.trailerNum = 0;
			this.pages = new List<Page>();
		}
		public Episode Clone()
		{
			return new Episode() {
				episodeNumber = this.episodeNumber,
				coverNum = this.coverNum,
				trailerNum = this.trailerNum,
				title = (string)this.title.Clone(),
				title_yomi = (string)this.title_yomi.Clone(),
				pages = this.pages.ConvertAll<Page>(x => x.Clone()),
				selected_page = this.selected_page,
			};
		}
		public bool Equals(Episode e)
		{
			// Same pattern as Content.Equals: page counts first, then pages by index, then the
			// scalar fields.
			if(this.pages.Count != e.pages.Count) {
				return false;
			}
			for(int i = 0; i < this.pages.Count; i += 1) {
				if(!this.pages[i].Equals(e.pages[i])) {
					return false;
				}
			}
			return
				this.episodeNumber == e.episodeNumber &&
				this.title.Equals(e.title) &&
				this.title_yomi.Equals(e.title_yomi) &&
				this.coverNum == e.coverNum &&
				this.trailerNum == e.trailerNum &&
				this.selected_page == e.selected_page;
		}
	}
}
