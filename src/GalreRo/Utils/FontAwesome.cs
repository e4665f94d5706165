/*
 * Maps readable names to single icon characters for text-based icon rendering. Each public static
 * field holds a one-character string whose code point lies in the Unicode Private Use Area,
 * starting at U+F000. That area has no standard glyphs, so the text appears as an icon only when
 * drawn in a font that assigns glyphs there. Callers read a field and place it in a label or
 * string. There are no methods and no table linking fields, so each name-to-character pair stands
 * alone.
 */
using System;
using System.Collections.Generic;

namespace GalreRo.Utils
{
  /// <summary>
  /// There is no lookup by name and no reverse map from a character back to a field. Code that must
  /// pick an icon at run time from a string key has to build its own mapping, or read these fields
  /// as public static strings through reflection.
  /// </summary>
  public class FontAwesome
  {
    /// <summary>
    /// Instances carry no state. C# rejects access to a static field through an instance reference,
    /// so new FontAwesome().Star does not compile; every use must be written as FontAwesome.Star.
    /// </summary>
    public FontAwesome()
    {
    }

    /// <summary>
    /// Fields are static but neither const nor readonly. The type initializer assigns them in
    /// declaration order, and any code may later reassign one, which every later reader then sees.
    /// Because they are not const, callers read the current value at run time rather than a
    /// compiled-in copy.
    /// </summary>
    public static string Glass = "\uF000";
    public static string Music = "\uF001";
    /// <summary>
    /// Each literal is a single UTF-16 char, so Length is 1. For example, $"{FontAwesome.Search}
    /// Find" yields a six-character string: the glyph, a space and four letters.
    /// </summary>
    public static string Search = "\uF002";
    public static string EnvelopeO = "\uF003";
    public static string Heart = "\uF004";
    public static string Star = "\uF005";
    public static string StarO = "\uF006";
    public static string User = "\uF007";
    public static string Film = "\uF008";
    public static string ThLarge = "\uF009";
    public static string Th = "\uF00A";
    public static string ThList = "\uF00B";
    public static string Check = "\uF00C";
    public static string Times = "\uF00D";
    public static string SearchPlus = "\uF00E";
    /// <summary>
    /// Values are not contiguous. SearchPlus ends at F00E and this field starts at F010, leaving
    /// F00F unassigned, so stepping through a numeric range meets code points that no field names.
    /// </summary>
    public static string SearchMinus = "\uF010";
    public static string PowerOff = "\uF011";
    public static string Signal = "\uF012";
    public static string Cog = "\uF013";
    public static string TrashO = "\uF014";
    public static string Home = "\uF015";
    public static string FileO = "\uF016";
    public static string ClockO = "\uF017";
    public static string Road = "\uF018";
    public static string Download = "\uF019";
    public static string ArrowCircleODown = "\uF01A";
    public static string ArrowCircleOUp = "\uF01B";
    public static string Inbox = "\uF01C";
    public static string PlayCircleO = "\uF01D";
    public static string Repeat = "\uF01E";
    /// <summary>
    /// Two code points, F01F and F020, are skipped between Repeat and this field, so a gap can be
    /// wider than one.
    /// </summary>
    public static string Refresh = "\uF021";
    public static string ListAlt = "\uF022";
    public static string Lock = "\uF023";
    public static string Flag = "\uF024";
    public static string Headphones = "\uF025";
    public static string VolumeOff = "\uF026";
    public static string VolumeDown = "\uF027";
    public static string VolumeUp = "\uF028";
    public static string Qrcode = "\uF029";
    public static string Barcode = "\uF02A";
    public static string Tag = "\uF02B";
    public static string Tags = "\uF02C";
    public static string Book = "\uF02D";
    public static string Bookmark = "\uF02E";
    /// <summary>
    /// Print holds F02F, so a value ending in F is not always skipped, even though most such values
    /// are absent from this class.
    /// </summary>
    public static string Print = "\uF02F";
    public static string Camera = "\uF030";
    public static string Font = "\uF031";
    public static string Bold = "\uF032";
    public static string Italic = "\uF033";
    public static string TextHeight = "\uF034";
    public static string TextWidth = "\uF035";
    public static string AlignLeft = "\uF036";
    public static string AlignCenter = "\uF037";
    public static string AlignRight = "\uF038";
    public static string AlignJustify = "\uF039";
    public static string List = "\uF03A";
    public static string Outdent = "\uF03B";
    public static string Indent = "\uF03C";
    public static string VideoCamera = "\uF03D";
    public static string PictureO = "\uF03E";
    public static string Pencil = "\uF040";
    public static string MapMarker = "\uF041";
    public static string Adjust = "\uF042";
    public static string Tint = "\uF043";
    public static string PencilSquareO = "\uF044";
    public static string ShareSquareO = "\uF045";
    public static string CheckSquareO = "\uF046";
    public static string Arrows = "\uF047";
    public static string StepBackward = "\uF048";
    public static string FastBackward = "\uF049";
    public static string Backward = "\uF04A";
    public static string Play = "\uF04B";
    public static string Pause = "\uF04C";
    public static string Stop = "\uF04D";
    public static string Forward = "\uF04E";
    public static string FastForward = "\uF050";
    public static string StepForward = "\uF051";
    public static string Eject = "\uF052";
    public static string ChevronLeft = "\uF053";
    public static string ChevronRight = "\uF054";
    public static string PlusCircle = "\uF055";
    public static string MinusCircle = "\uF056";
    public static string TimesCircle = "\uF057";
    public static string CheckCircle = "\uF058";
    public static string QuestionCircle = "\uF059";
    public static string InfoCircle = "\uF05A";
    public static string Crosshairs = "\uF05B";
    public static string TimesCircleO = "\uF05C";
    public static string CheckCircleO = "\uF05D";
    public static string Ban = "\uF05E";
    public static string ArrowLeft = "\uF060";
    public static string ArrowRight = "\uF061";
    public static string ArrowUp = "\uF062";
    public static string ArrowDown = "\uF063";
    public static string Share = "\uF064";
    /// <summary>
    /// Declaration order does not follow code-point order here. ShareAlt holds F1E0, the highest
    /// value in the class, yet sits between F064 and F065; sorting the fields by value would move
    /// it after PlusSquareO.
    /// </summary>
    public static string ShareAlt = "\uF1E0";
    public static string Expand = "\uF065";
    public static string Compress = "\uF066";
    public static string Plus = "\uF067";
    public static string Minus = "\uF068";
    public static string Asterisk = "\uF069";
    public static string ExclamationCircle = "\uF06A";
    public static string Gift = "\uF06B";
    public static string Leaf = "\uF06C";
    public static string Fire = "\uF06D";
    public static string Eye = "\uF06E";
    public static string EyeSlash = "\uF070";
    public static string ExclamationTriangle = "\uF071";
    public static string Plane = "\uF072";
    public static string Calendar = "\uF073";
    /// <summary>
    /// Inside this class, a simple name such as Random used as an expression binds to this string
    /// field before System.Random. Code added here that means the type in an expression, such as a
    /// static member access, must qualify it.
    /// </summary>
    public static string Random = "\uF074";
    public static string Comment = "\uF075";
    public static string Magnet = "\uF076";
    public static string ChevronUp = "\uF077";
    public static string ChevronDown = "\uF078";
    public static string Retweet = "\uF079";
    public static string ShoppingCart = "\uF07A";
    public static string Folder = "\uF07B";
    public static string FolderOpen = "\uF07C";
    public static string ArrowsV = "\uF07D";
    public static string ArrowsH = "\uF07E";
    public static string BarChartO = "\uF080";
    public static string TwitterSquare = "\uF081";
    public static string FacebookSquare = "\uF082";
    public static string CameraRetro = "\uF083";
    public static string Key = "\uF084";
    public static string Cogs = "\uF085";
    public static string Comments = "\uF086";
    public static string ThumbsOUp = "\uF087";
    public static string ThumbsODown = "\uF088";
    public static string StarHalf = "\uF089";
    public static string HeartO = "\uF08A";
    public static string SignOut = "\uF08B";
    public static string LinkedinSquare = "\uF08C";
    public static string ThumbTack = "\uF08D";
    public static string ExternalLink = "\uF08E";
    public static string SignIn = "\uF090";
    public static string Trophy = "\uF091";
    public static string GithubSquare = "\uF092";
    public static string Upload = "\uF093";
    public static string LemonO = "\uF094";
    public static string Phone = "\uF095";
    public static string SquareO = "\uF096";
    public static string BookmarkO = "\uF097";
    public static string PhoneSquare = "\uF098";
    public static string Twitter = "\uF099";
    public static string Facebook = "\uF09A";
    public static string Github = "\uF09B";
    public static string Unlock = "\uF09C";
    public static string CreditCard = "\uF09D";
    public static string Rss = "\uF09E";
    public static string HddO = "\uF0A0";
    public static string Bullhorn = "\uF0A1";
    /// <summary>
    /// Bell holds F0F3 even though it sits between F0A1 and F0A3. F0A2 is held by BellO further
    /// down, inside the F0F run, so a field's position in the list cannot be used to infer its
    /// value.
    /// </summary>
    public static string Bell = "\uF0F3";
    public static string Certificate = "\uF0A3";
    public static string HandORight = "\uF0A4";
    public static string HandOLeft = "\uF0A5";
    public static string HandOUp = "\uF0A6";
    public static string HandODown = "\uF0A7";
    public static string ArrowCircleLeft = "\uF0A8";
    public static string ArrowCircleRight = "\uF0A9";
    public static string ArrowCircleUp = "\uF0AA";
    public static string ArrowCircleDown = "\uF0AB";
    public static string Globe = "\uF0AC";
    public static string Wrench = "\uF0AD";
    public static string Tasks = "\uF0AE";
    public static string Filter = "\uF0B0";
    public static string Briefcase = "\uF0B1";
    public static string ArrowsAlt = "\uF0B2";
    /// <summary>
    /// After ArrowsAlt at F0B2 the next value is F0C0, leaving the thirteen code points F0B3
    /// through F0BF with no field.
    /// </summary>
    public static string Users = "\uF0C0";
    public static string Link = "\uF0C1";
    public static string Cloud = "\uF0C2";
    public static string Flask = "\uF0C3";
    public static string Scissors = "\uF0C4";
    public static string FilesO = "\uF0C5";
    public static string Paperclip = "\uF0C6";
    public static string FloppyO = "\uF0C7";
    public static string Square = "\uF0C8";
    public static string Bars = "\uF0C9";
    public static string ListUl = "\uF0CA";
    public static string ListOl = "\uF0CB";
    public static string Strikethrough = "\uF0CC";
    public static string Underline = "\uF0CD";
    public static string Table = "\uF0CE";
    public static string Magic = "\uF0D0";
    public static string Truck = "\uF0D1";
    public static string Pinterest = "\uF0D2";
    public static string PinterestSquare = "\uF0D3";
    public static string GooglePlusSquare = "\uF0D4";
    public static string GooglePlus = "\uF0D5";
    public static string Money = "\uF0D6";
    public static string CaretDown = "\uF0D7";
    public static string CaretUp = "\uF0D8";
    public static string CaretLeft = "\uF0D9";
    public static string CaretRight = "\uF0DA";
    public static string Columns = "\uF0DB";
    public static string Sort = "\uF0DC";
    public static string SortAsc = "\uF0DD";
    public static string SortDesc = "\uF0DE";
    /// <summary>
    /// CaretDown through SortDesc run from F0D7 to F0DE without gaps; F0DF is skipped and this
    /// field takes F0E0.
    /// </summary>
    public static string Envelope = "\uF0E0";
    public static string Linkedin = "\uF0E1";
    public static string Undo = "\uF0E2";
    public static string Gavel = "\uF0E3";
    public static string Tachometer = "\uF0E4";
    public static string CommentO = "\uF0E5";
    public static string CommentsO = "\uF0E6";
    public static string Bolt = "\uF0E7";
    public static string Sitemap = "\uF0E8";
    public static string Umbrella = "\uF0E9";
    public static string Clipboard = "\uF0EA";
    public static string LightbulbO = "\uF0EB";
    public static string Exchange = "\uF0EC";
    public static string CloudDownload = "\uF0ED";
    public static string CloudUpload = "\uF0EE";
    public static string UserMd = "\uF0F0";
    public static string Stethoscope = "\uF0F1";
    public static string Suitcase = "\uF0F2";
    /// <summary>
    /// BellO holds F0A2 from within the F0F run. Its neighbours Suitcase at F0F2 and Coffee at F0F4
    /// leave F0F3 to Bell, declared earlier.
    /// </summary>
    public static string BellO = "\uF0A2";
    public static string Coffee = "\uF0F4";
    public static string Cutlery = "\uF0F5";
    public static string FileTextO = "\uF0F6";
    public static string BuildingO = "\uF0F7";
    public static string HospitalO = "\uF0F8";
    public static string Ambulance = "\uF0F9";
    public static string Medkit = "\uF0FA";
    public static string FighterJet = "\uF0FB";
    public static string Beer = "\uF0FC";
    public static string HSquare = "\uF0FD";
    public static string PlusSquare = "\uF0FE";
    public static string AngleDoubleLeft = "\uF100";
    public static string AngleDoubleRight = "\uF101";
    public static string AngleDoubleUp = "\uF102";
    public static string AngleDoubleDown = "\uF103";
    public static string AngleLeft = "\uF104";
    public static string AngleRight = "\uF105";
    public static string AngleUp = "\uF106";
    public static string AngleDown = "\uF107";
    public static string Desktop = "\uF108";
    public static string Laptop = "\uF109";
    public static string Tablet = "\uF10A";
    public static string Mobile = "\uF10B";
    public static string CircleO = "\uF10C";
    public static string QuoteLeft = "\uF10D";
    public static string QuoteRight = "\uF10E";
    /// <summary>
    /// Spinner at F110 follows QuoteRight at F10E. F10F is absent, matching the usual skip of code
    /// points ending in F.
    /// </summary>
    public static string Spinner = "\uF110";
    public static string Circle = "\uF111";
    public static string Reply = "\uF112";
    public static string GithubAlt = "\uF113";
    public static string FolderO = "\uF114";
    public static string FolderOpenO = "\uF115";
    /// <summary>
    /// F116 and F117 are not assigned; SmileO resumes at F118 after FolderOpenO at F115.
    /// </summary>
    public static string SmileO = "\uF118";
    public static string FrownO = "\uF119";
    public static string MehO = "\uF11A";
    public static string Gamepad = "\uF11B";
    public static string KeyboardO = "\uF11C";
    public static string FlagO = "\uF11D";
    public static string FlagCheckered = "\uF11E";
    public static string Terminal = "\uF120";
    public static string Code = "\uF121";
    /// <summary>
    /// ReplyAll and MailReplyAll are separate fields holding the same value, F122, so they compare
    /// equal with ==. Reassigning one leaves the other unchanged, and a reverse search for F122
    /// finds two names.
    /// </summary>
    public static string ReplyAll = "\uF122";
    public static string MailReplyAll = "\uF122";
    public static string StarHalfO = "\uF123";
    public static string LocationArrow = "\uF124";
    public static string Crop = "\uF125";
    public static string CodeFork = "\uF126";
    public static string ChainBroken = "\uF127";
    /// <summary>
    /// Question, Info and Exclamation (F128 to F12A) are distinct from QuestionCircle, InfoCircle
    /// and ExclamationCircle (F059, F05A, F06A); choosing one never implies the other.
    /// </summary>
    public static string Question = "\uF128";
    public static string Info = "\uF129";
    public static string Exclamation = "\uF12A";
    public static string Superscript = "\uF12B";
    public static string Subscript = "\uF12C";
    public static string Eraser = "\uF12D";
    public static string PuzzlePiece = "\uF12E";
    public static string Microphone = "\uF130";
    public static string MicrophoneSlash = "\uF131";
    public static string Shield = "\uF132";
    public static string CalendarO = "\uF133";
    public static string FireExtinguisher = "\uF134";
    public static string Rocket = "\uF135";
    public static string Maxcdn = "\uF136";
    public static string ChevronCircleLeft = "\uF137";
    public static string ChevronCircleRight = "\uF138";
    public static string ChevronCircleUp = "\uF139";
    public static string ChevronCircleDown = "\uF13A";
    public static string Html5 = "\uF13B";
    public static string Css3 = "\uF13C";
    public static string Anchor = "\uF13D";
    public static string UnlockAlt = "\uF13E";
    public static string Bullseye = "\uF140";
    public static string EllipsisH = "\uF141";
    public static string EllipsisV = "\uF142";
    public static string RssSquare = "\uF143";
    public static string PlayCircle = "\uF144";
    public static string Ticket = "\uF145";
    public static string MinusSquare = "\uF146";
    public static string MinusSquareO = "\uF147";
    public static string LevelUp = "\uF148";
    public static string LevelDown = "\uF149";
    public static string CheckSquare = "\uF14A";
    public static string PencilSquare = "\uF14B";
    public static string ExternalLinkSquare = "\uF14C";
    public static string ShareSquare = "\uF14D";
    public static string Compass = "\uF14E";
    public static string CaretSquareODown = "\uF150";
    public static string CaretSquareOUp = "\uF151";
    public static string CaretSquareORight = "\uF152";
    /// <summary>
    /// These fields hold private-use characters, not the standard currency signs. Eur is U+F153, so
    /// comparing FontAwesome.Eur with the euro sign U+20AC gives false.
    /// </summary>
    public static string Eur = "\uF153";
    public static string Gbp = "\uF154";
    public static string Usd = "\uF155";
    public static string Inr = "\uF156";
    public static string Jpy = "\uF157";
    public static string Rub = "\uF158";
    public static string Krw = "\uF159";
    public static string Btc = "\uF15A";
    /// <summary>
    /// File, FileO, FileText and FileTextO each hold their own code point (F15B, F016, F15C, F0F6).
    /// A suffix in a name does not derive one value from another, so each variant must be looked up
    /// separately.
    /// </summary>
    public static string File = "\uF15B";
    public static string FileText = "\uF15C";
    public static string SortAlphaAsc = "\uF15D";
    public static string SortAlphaDesc = "\uF15E";
    public static string SortAmountAsc = "\uF160";
    public static string SortAmountDesc = "\uF161";
    public static string SortNumericAsc = "\uF162";
    public static string SortNumericDesc = "\uF163";
    public static string ThumbsUp = "\uF164";
    public static string ThumbsDown = "\uF165";
    public static string YoutubeSquare = "\uF166";
    public static string Youtube = "\uF167";
    public static string Xing = "\uF168";
    public static string XingSquare = "\uF169";
    public static string YoutubePlay = "\uF16A";
    public static string Dropbox = "\uF16B";
    public static string StackOverflow = "\uF16C";
    public static string Instagram = "\uF16D";
    public static string Flickr = "\uF16E";
    public static string Adn = "\uF170";
    public static string Bitbucket = "\uF171";
    public static string BitbucketSquare = "\uF172";
    public static string Tumblr = "\uF173";
    public static string TumblrSquare = "\uF174";
    public static string LongArrowDown = "\uF175";
    public static string LongArrowUp = "\uF176";
    public static string LongArrowLeft = "\uF177";
    public static string LongArrowRight = "\uF178";
    public static string Apple = "\uF179";
    public static string Windows = "\uF17A";
    public static string Android = "\uF17B";
    public static string Linux = "\uF17C";
    public static string Dribbble = "\uF17D";
    public static string Skype = "\uF17E";
    /// <summary>
    /// The twelve fields above, F173 through F17E, run without a gap; F17F is skipped and this
    /// field takes F180.
    /// </summary>
    public static string Foursquare = "\uF180";
    public static string Trello = "\uF181";
    public static string Female = "\uF182";
    public static string Male = "\uF183";
    public static string Gittip = "\uF184";
    public static string SunO = "\uF185";
    public static string MoonO = "\uF186";
    public static string Archive = "\uF187";
    public static string Bug = "\uF188";
    public static string Vk = "\uF189";
    public static string Weibo = "\uF18A";
    public static string Renren = "\uF18B";
    public static string Pagelines = "\uF18C";
    public static string StackExchange = "\uF18D";
    public static string ArrowCircleORight = "\uF18E";
    /// <summary>
    /// ArrowCircleORight at F18E is followed by this field at F190, skipping F18F.
    /// </summary>
    public static string ArrowCircleOLeft = "\uF190";
    public static string CaretSquareOLeft = "\uF191";
    public static string DotCircleO = "\uF192";
    public static string Wheelchair = "\uF193";
    public static string VimeoSquare = "\uF194";
    public static string Try = "\uF195";
    /// <summary>
    /// This is the last field, at F196. Apart from ShareAlt at F1E0 it is the highest value, so the
    /// declared values span F000 to F196 plus that single outlier.
    /// </summary>
    public static string PlusSquareO = "\uF196";
  }
}
