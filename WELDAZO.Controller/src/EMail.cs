/*
 * Extends MailMessage with SMTP host, port, SSL and credential settings, so one object holds both
 * the message and the way to send it. Callers set these properties, fill the sender and To
 * recipients through the helpers, then call Send. Send builds an SmtpClient from the settings and
 * a fresh MailMessage copied from this one, sends it, and disposes both. Exceptions from building
 * the client or sending are rethrown unchanged.
 */
using System.Text;
using System.Net.Mail;

namespace WELDAZO.Controller
{
    /// <summary>
    /// Carries the SMTP settings with the message itself; Send builds a fresh MailMessage from
    /// selected fields.
    /// </summary>
    public class EMail : MailMessage
    {
        /// <summary>
        /// Passed to the SmtpClient constructor in Send.
        /// </summary>
        private string _SmtpHost;
        /// <summary>
        /// Left unset it stays 0, which SmtpClient.Port rejects with an exception when Send assigns
        /// it.
        /// </summary>
        private int _SmtpPort;
        private bool _SmtpEnableSsl;
        /// <summary>
        /// Defaults to false, so Send uses CredentialUserName and CredentialPassword unless this is
        /// set to true.
        /// </summary>
        private bool _UseDefaultCredentials;
        private string _CredentialUserName;
        /// <summary>
        /// Kept as plain text and passed straight to NetworkCredential in Send.
        /// </summary>
        private string _CredentialPassword;

        #region 建構式
        public EMail()
            : base()
        {
        }
        #endregion

        #region Property

        public string SmtpHost
        {
            get
            {
                return _SmtpHost;
            }
            set
            {
                _SmtpHost = value;
            }
        }

        public int SmtpPort
        {
            get
            {
                return _SmtpPort;
            }
            set
            {
                _SmtpPort = value;
            }
        }

        public bool SmtpEnableSsl
        {
            get
            {
                return _SmtpEnableSsl;
            }
            set
            {
                _SmtpEnableSsl = value;
            }
        }

        public bool UseDefaultCredentials
        {
            get
            {
                return _UseDefaultCredentials;
            }
            set
            {
                _UseDefaultCredentials = value;
            }
        }

        public string CredentialUserName
        {
            get
            {
                return _CredentialUserName;
            }
            set
            {
                _CredentialUserName = value;
            }
        }

        public string CredentialPassword
        {
            get
            {
                return _CredentialPassword;
            }
            set
            {
                _CredentialPassword = value;
            }
        }

        #endregion Property

        #region 公用函式

        public void SetFrom(string Address)
        {
            // Each SetFrom overload replaces any earlier sender; MailAddress throws on text that
            // is not a valid address.
            From = new MailAddress(Address);
        }

        public void SetFrom(string Address, string DisplayName)
        {
            From = new MailAddress(Address, DisplayName);
        }

        public void SetFrom(string Address, string DisplayName, Encoding DisplayNameEncoding)
        {
            From = new MailAddress(Address, DisplayName, DisplayNameEncoding);
        }

        public void AddTo(string Address)
        {
            // Recipients are appended; the same address added twice is kept twice.
            To.Add(new MailAddress(Address));

        }

        public void AddTo(string Address, string DisplayName)
        {
            To.Add(new MailAddress(Address, DisplayName));
        }

        public void AddTo(string Address, string DisplayName, Encoding DisplayNameEncoding)
        {
            To.Add(new MailAddress(Address, DisplayName, DisplayNameEncoding));
        }

        /// <summary>
        /// Only priority, sender, subject, body, encodings, HTML flag and To recipients are copied;
        /// CC, Bcc, attachments and headers set on this object are not sent.
        /// </summary>
        public void Send()
        {
            try
            {
                SmtpClient smtpObj = new SmtpClient(SmtpHost);
                smtpObj.Port = SmtpPort;
                smtpObj.UseDefaultCredentials = UseDefaultCredentials;
                smtpObj.EnableSsl = SmtpEnableSsl;
                // Network delivery sends through the given host and port instead of a pickup
                // directory.
                smtpObj.DeliveryMethod = SmtpDeliveryMethod.Network;
                // The user name and password are used only when UseDefaultCredentials is false, so
                // they do not replace the default credentials.
                if (!UseDefaultCredentials)
                    smtpObj.Credentials = new System.Net.NetworkCredential(CredentialUserName, CredentialPassword);

                // A new message is built so only the chosen fields go out; for example a CC set on
                // this object is not sent.
                System.Net.Mail.MailMessage oMessage = new System.Net.Mail.MailMessage();
                oMessage.Priority = this.Priority;
                oMessage.From = this.From;
                oMessage.SubjectEncoding = this.SubjectEncoding;
                oMessage.BodyEncoding = this.BodyEncoding;
                oMessage.IsBodyHtml = this.IsBodyHtml;

                oMessage.Subject = this.Subject;
                oMessage.Body = this.Body;
                foreach (MailAddress m in this.To)
                {
                    oMessage.To.Add(m);
                }


                // The client and the temporary message are disposed whether or not Send throws.
                using (smtpObj)
                using (oMessage)
                {
                    smtpObj.Send(oMessage); //寄出Mail
                }
            }
            catch
            {
                // A bare throw keeps the original exception and its stack trace.
                throw;
            }
        }
        #endregion 公用函式
    }

}
