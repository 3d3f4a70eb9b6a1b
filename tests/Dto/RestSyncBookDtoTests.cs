/*
 * Tests that XmlSerializer maps the server's sync XML onto RestSyncBookDto. Attributes fill fields
 * such as bookId and programType, and repeated author elements become an array. Element text and
 * its kana attribute become name and kana, and numeric elements become numbers.
 */
using System.IO;
using System.Xml.Serialization;
using GarbeLia.Core.DataAccess.Service.DTO;
using Xunit;

namespace GarbeLia.Tests.Dto
{
    public class RestSyncBookDtoTests
    {
        [Fact]
        public void SyncBookListReadsFromTheServersXml()
        {
            // The second book gives numberOfPages as xsi:nil, which must come back as null rather
            // than 0. The first book has two authors, and only one of them has a kana attribute.
            const string xml =
                "<RestSyncBookDto><bookList><total>2</total><next>p2</next>" +
                "<book bookId='b1' programId='p1' programType='3'>" +
                "<title kana='ほん'>本</title><author kana='ちょしゃ'>著者</author><author>二人目</author>" +
                "<publisher publisherId='pub1'>出版社</publisher><numberOfPages>120</numberOfPages>" +
                "<shelfPosition>5</shelfPosition><contentType>1</contentType><rev>42</rev></book>" +
                "<book bookId='b2' programId='p2'><title>二冊目</title><numberOfPages xsi:nil='true' " +
                "xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' /></book>" +
                "</bookList></RestSyncBookDto>";

            var dto = (RestSyncBookDto)new XmlSerializer(typeof(RestSyncBookDto)).Deserialize(new StringReader(xml));

            Assert.Equal(2, dto.bookList.total);
            Assert.Equal("p2", dto.bookList.next);
            var first = dto.bookList.book[0];
            Assert.Equal("b1", first.bookId);
            Assert.Equal(3, first.programType);
            Assert.Equal("本", first.title.name);
            Assert.Equal("ほん", first.title.kana);
            // The authors come back in document order.
            Assert.Equal(new[] { "著者", "二人目" }, System.Array.ConvertAll(first.authors, a => a.name));
            Assert.Equal("pub1", first.publisher.publisherId);
            Assert.Equal(120, first.numberOfPages);
            Assert.Equal(5, first.shelfPosition);
            Assert.Equal(42, first.rev);
            Assert.Null(dto.bookList.book[1].numberOfPages);
        }
    }
}
