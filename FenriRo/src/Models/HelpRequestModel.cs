/*
 * Support request form data: the requester's name, phone and email, plus a subject and
 * description.
 */
namespace FenriRo.Models
{
    public class HelpRequestModel
    {
        public string Phone { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Subject { get; set; }
        public string Description { get; set; }
    }
}
