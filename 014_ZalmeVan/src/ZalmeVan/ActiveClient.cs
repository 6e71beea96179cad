/*
 * Pairs a client id with its channel; a negative id prints only the channel text.
 */
namespace ZalmeVan
{
    public class ActiveClient
    {
        public int Id { get; }
        public string Channel { get; }

        public ActiveClient(int id, string channel)
        {
            Id = id;
            Channel = channel;
        }

        public override string ToString()
        {
            return Id >= 0 ? $"ID={Id}, HW={Channel}" : Channel;
        }
    }
}
