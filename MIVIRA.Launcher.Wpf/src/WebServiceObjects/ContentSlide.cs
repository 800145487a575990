/*
 * One launcher slide as read from JSON, with its image loaded lazily and left out of
 * serialization. Slides sort by Id, and equality also needs the same link and image URL; the hash
 * is the Id, which stays consistent with that equality.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Newtonsoft.Json;

namespace MIVIRA.Launcher.Wpf.WebServiceObjects
{
    public class ContentSlide : IComparable<ContentSlide>
    {
        public int Id { get; set; }
        public string Link { get; set; }
        public string ImageUrl { get; set; }

        [JsonIgnore]
        public Lazy<Task<BitmapImage>> Image { get; set; }

        public int CompareTo(ContentSlide other)
        {
            return Id.CompareTo(other.Id);
        }

        public override bool Equals(object obj)
        {
            return obj is ContentSlide other && Id == other.Id && Link == other.Link && ImageUrl == other.ImageUrl;
        }

        public override int GetHashCode()
        {
            return Id;
        }
    }
}
