-- Schema of the library database that the native core under Info.GarbeLia kept (stand-in, see Module1.Library.cs).
-- One file holds the bookshelf, the viewer data, licence keys and user metadata. Applying it again is harmless.
CREATE TABLE IF NOT EXISTS bookshelf (
  bookshelf_id INTEGER PRIMARY KEY AUTOINCREMENT,
  name TEXT,
  display_order INTEGER NOT NULL DEFAULT 0,
  display_type INTEGER NOT NULL DEFAULT 0,
  background TEXT,
  is_smart INTEGER NOT NULL DEFAULT 0,
  search_condition TEXT,
  sync_id TEXT,
  default_flag INTEGER NOT NULL DEFAULT 0,
  lock_flag INTEGER NOT NULL DEFAULT 0,
  last_shelf_index INTEGER NOT NULL DEFAULT 0,
  last_book_position INTEGER NOT NULL DEFAULT 0,
  last_book_id INTEGER NOT NULL DEFAULT 0,
  last_section_type INTEGER NOT NULL DEFAULT 0,
  last_section_index INTEGER NOT NULL DEFAULT 0,
  last_section_order INTEGER NOT NULL DEFAULT 0,
  server_update INTEGER NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS shelf (
  shelf_id INTEGER PRIMARY KEY AUTOINCREMENT,
  bookshelf_id INTEGER,
  shelf_index INTEGER NOT NULL DEFAULT 0,
  name TEXT,
  series_id INTEGER NOT NULL DEFAULT 0,
  last_book_position INTEGER NOT NULL DEFAULT 0,
  last_book_id INTEGER NOT NULL DEFAULT 0,
  server_update INTEGER NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS book (
  book_id INTEGER PRIMARY KEY AUTOINCREMENT,
  shelf_id INTEGER,
  shelf_position INTEGER NOT NULL DEFAULT 0,
  program_id TEXT, item_id TEXT, sync_id TEXT, title_id TEXT, order_id TEXT,
  title TEXT, title_kana TEXT, author TEXT, author_kana TEXT, publisher TEXT, publisher_kana TEXT,
  description TEXT, series TEXT, series_id INTEGER NOT NULL DEFAULT 0, title_no INTEGER NOT NULL DEFAULT 0,
  isbn TEXT, pub_date TEXT, genre_id INTEGER NOT NULL DEFAULT 0, program_type INTEGER NOT NULL DEFAULT 0,
  rate INTEGER NOT NULL DEFAULT 0, review_comment TEXT, review_resend INTEGER NOT NULL DEFAULT 0,
  thumbnail_path TEXT, thumbnail_url TEXT, thumbnail_height INTEGER NOT NULL DEFAULT 0, thumbnail_width INTEGER NOT NULL DEFAULT 0,
  display_mode INTEGER NOT NULL DEFAULT 0,
  purchase_device INTEGER NOT NULL DEFAULT 0, purchase_date INTEGER NOT NULL DEFAULT 0,
  reading_limit INTEGER NOT NULL DEFAULT 0, reading_notification_date INTEGER NOT NULL DEFAULT 0,
  redownload_limit INTEGER NOT NULL DEFAULT 0, redownload_notification_date INTEGER NOT NULL DEFAULT 0,
  rental_flag INTEGER NOT NULL DEFAULT 0, reservation_flag INTEGER NOT NULL DEFAULT 0, delivery_date INTEGER NOT NULL DEFAULT 0,
  last_read_date INTEGER NOT NULL DEFAULT 0,
  server_update INTEGER NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS book_file (
  attribute_id INTEGER PRIMARY KEY AUTOINCREMENT,
  book_id INTEGER NOT NULL,
  path TEXT, url TEXT, sample INTEGER NOT NULL DEFAULT 0,
  format INTEGER NOT NULL DEFAULT 0, format_version REAL NOT NULL DEFAULT 0,
  file_size INTEGER NOT NULL DEFAULT 0, download_status INTEGER NOT NULL DEFAULT 0,
  value TEXT, enabled INTEGER NOT NULL DEFAULT 1);
CREATE TABLE IF NOT EXISTS genre (
  genre_id INTEGER PRIMARY KEY AUTOINCREMENT, name TEXT, name_kana TEXT, genre_code TEXT UNIQUE);
CREATE TABLE IF NOT EXISTS annotation (
  annotation_id INTEGER PRIMARY KEY AUTOINCREMENT,
  book_id INTEGER NOT NULL, mark_type INTEGER NOT NULL DEFAULT 0,
  start_index INTEGER NOT NULL DEFAULT 0, end_index INTEGER NOT NULL DEFAULT 0,
  body TEXT, comment TEXT, mark_color TEXT, update_date TEXT, graffiti TEXT,
  server_update INTEGER NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS reading (
  book_id INTEGER PRIMARY KEY,
  font_size REAL NOT NULL DEFAULT 0, last_index INTEGER NOT NULL DEFAULT 0, last_date_time INTEGER NOT NULL DEFAULT 0,
  last_turning INTEGER NOT NULL DEFAULT 0, zoom REAL NOT NULL DEFAULT 0, progress REAL NOT NULL DEFAULT 0,
  media_position INTEGER NOT NULL DEFAULT 0,
  insert_date INTEGER NOT NULL DEFAULT 0, local_data TEXT, metadata_id INTEGER NOT NULL DEFAULT 0, metadata_url TEXT,
  server_update INTEGER NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS revision (contents_id TEXT PRIMARY KEY, revision INTEGER NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS news (
  news_id INTEGER PRIMARY KEY, kind INTEGER, title TEXT, body TEXT, url TEXT, purchase_count INTEGER, is_downloaded INTEGER);
CREATE TABLE IF NOT EXISTS license (app TEXT NOT NULL, member TEXT NOT NULL, key_id TEXT, key TEXT, PRIMARY KEY (app, member));
CREATE TABLE IF NOT EXISTS metadata (name TEXT PRIMARY KEY, value TEXT);
CREATE TABLE IF NOT EXISTS config (name TEXT PRIMARY KEY, value TEXT);
PRAGMA user_version = 1;
