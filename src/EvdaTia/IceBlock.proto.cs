using Google.Protobuf;

namespace EvdaTia
{
	  public sealed class IceBlockPermissionsRequest : Google.Protobuf.IMessage<IceBlockPermissionsRequest>, Google.Protobuf.IBufferMessage
	  {
		    public enum ContentOneofCase
		    {
			      None = 0,
			      AllegeCompanies = 2,
			      OboCompanies = 3,
			      OboDetails = 4,
			      SelfDetails = 5,
			      TraderDetails = 6,
			      AccountDetails = 7,
			      ComplianceProfiles = 8,
		    }

		    private static readonly Google.Protobuf.MessageParser<IceBlockPermissionsRequest> _parser = new Google.Protobuf.MessageParser<IceBlockPermissionsRequest>(() => new IceBlockPermissionsRequest());

		    private Google.Protobuf.UnknownFieldSet _unknownFields;

		    [System.Diagnostics.DebuggerNonUserCode]
		    [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
		    public static Google.Protobuf.MessageParser<IceBlockPermissionsRequest> Parser { get { return _parser; } }

		    [System.Diagnostics.DebuggerNonUserCode]
		    [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
		    public static Google.Protobuf.Reflection.MessageDescriptor Descriptor
		    {
			      get { return IceBlockMessagesReflection.Descriptor.MessageTypes[22]; }
		    }

		    [System.Diagnostics.DebuggerNonUserCode]
		    [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
		    Google.Protobuf.Reflection.MessageDescriptor Google.Protobuf.IMessage.Descriptor
		    {
			      get { return Descriptor; }
		    }

		    [System.Diagnostics.DebuggerNonUserCode]
		    [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
		    public IceBlockPermissionsRequest()
		    {
		    }

		    [System.Diagnostics.DebuggerNonUserCode]
		    [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
		    public IceBlockPermissionsRequest(IceBlockPermissionsRequest other) : this()
		    {
			      instrument_ = other.instrument_ != null ? other.instrument_.Clone() : null;
			      switch (other.ContentCase)
			      {
                case ContentOneofCase.AllegeCompanies:
                    AllegeCompanies = other.AllegeCompanies.Clone();
                    break;
                case ContentOneofCase.OboCompanies:
                    OboCompanies = other.OboCompanies.Clone();
                    break;
                case ContentOneofCase.OboDetails:
                    OboDetails = other.OboDetails.Clone();
                    break;
                case ContentOneofCase.SelfDetails:
                    SelfDetails = other.SelfDetails.Clone();
                    break;
                case ContentOneofCase.TraderDetails:
                    TraderDetails = other.TraderDetails.Clone();
                    break;
                case ContentOneofCase.AccountDetails:
                    AccountDetails = other.AccountDetails.Clone();
                    break;
                case ContentOneofCase.ComplianceProfiles:
                    ComplianceProfiles = other.ComplianceProfiles.Clone();
                    break;
			      }

			      _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
		    }

		    [System.Diagnostics.DebuggerNonUserCode]
		    [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
		    public IceBlockPermissionsRequest Clone()
		    {
			      return new IceBlockPermissionsRequest(this);
		    }

		    public const int InstrumentFieldNumber = 1;
		    private InstrumentKey instrument_;

		    [System.Diagnostics.DebuggerNonUserCode]
		    [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
		    public InstrumentKey Instrument
		    {
			      get { return instrument_; }
			      set
			      {
				        instrument_ = value;
			      }
		    }

		    public const int AllegeCompaniesFieldNumber = 2;

		    [System.Diagnostics.DebuggerNonUserCode]
		    [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
		    public IceBlockAllegeCompanyListRequest AllegeCompanies
		    {
			      get { return contentCase_ == ContentOneofCase.AllegeCompanies ? (IceBlockAllegeCompanyListRequest) content_ : null; }
			      set
			      {
				        content_ = value;
				        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.AllegeCompanies;
			      }
		    }

		    public const int OboCompaniesFieldNumber = 3;

		    [System.Diagnostics.DebuggerNonUserCode]
		    [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
		    public IceBlockOboCompanyListRequest OboCompanies
		    {
			      get { return contentCase_ == ContentOneofCase.OboCompanies ? (IceBlockOboCompanyListRequest) content_ : null; }
			      set
			      {
				        content_ = value;
				        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.OboCompanies;
			      }
		    }

		    public const int OboDetailsFieldNumber = 4;

		    [System.Diagnostics.DebuggerNonUserCode]
		    [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
		    public IceBlockOboCompanyDetailsPermissionsRequest OboDetails
		    {
			      get { return contentCase_ == ContentOneofCase.OboDetails ? (IceBlockOboCompanyDetailsPermissionsRequest) content_ : null; }
			      set
			      {
				        content_ = value;
				        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.OboDetails;
			      }
		    }

		    public const int SelfDetailsFieldNumber = 5;

		    [System.Diagnostics.DebuggerNonUserCode]
		    [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
		    public IceBlockSelfDetailsRequest SelfDetails
		    {
			      get { return contentCase_ == ContentOneofCase.SelfDetails ? (IceBlockSelfDetailsRequest) content_ : null; }
			      set
			      {
				        content_ = value;
				        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.SelfDetails;
			      }
		    }

		    public const int TraderDetailsFieldNumber = 6;

		    [System.Diagnostics.DebuggerNonUserCode]
		    [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
		    public IceBlockOboTraderDetailsRequest TraderDetails
		    {
			      get { return contentCase_ == ContentOneofCase.TraderDetails ? (IceBlockOboTraderDetailsRequest) content_ : null; }
			      set
			      {
				        content_ = value;
				        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.TraderDetails;
			      }
		    }

		    public const int AccountDetailsFieldNumber = 7;

		    [System.Diagnostics.DebuggerNonUserCode]
		    [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
		    public IceBlockOboAccountDetailsRequest AccountDetails
		    {
			      get { return contentCase_ == ContentOneofCase.AccountDetails ? (IceBlockOboAccountDetailsRequest) content_ : null; }
			      set
			      {
				        content_ = value;
				        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.AccountDetails;
			      }
		    }

		    public const int ComplianceProfilesFieldNumber = 8;

		    [System.Diagnostics.DebuggerNonUserCode]
		    [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
		    public IceBlockOboComplianceProfileRequest ComplianceProfiles
		    {
			      get { return contentCase_ == ContentOneofCase.ComplianceProfiles ? (IceBlockOboComplianceProfileRequest) content_ : null; }
			      set
			      {
				        content_ = value;
				        contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.ComplianceProfiles;
			      }
		    }

		    private object content_;
		    private ContentOneofCase contentCase_ = ContentOneofCase.None;

		    [System.Diagnostics.DebuggerNonUserCode]
		    [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
		    public ContentOneofCase ContentCase
		    {
			      get { return contentCase_; }
		    }

		    [System.Diagnostics.DebuggerNonUserCode]
		    [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
		    public void ClearContent()
		    {
			      contentCase_ = ContentOneofCase.None;
			      content_ = null;
		    }

		    [System.Diagnostics.DebuggerNonUserCode]
		    [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
		    public override bool Equals(object other)
		    {
			      return Equals(other as IceBlockPermissionsRequest);
		    }

		    [System.Diagnostics.DebuggerNonUserCode]
		    [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
		    public bool Equals(IceBlockPermissionsRequest other)
		    {
			      if (ReferenceEquals(other, null))
			      {
				        return false;
			      }

			      if (ReferenceEquals(other, this))
			      {
				        return true;
			      }
			      
            if (!object.Equals(Instrument, other.Instrument))
            {
                return false;
            }
            if (!object.Equals(AllegeCompanies, other.AllegeCompanies))
            {
                return false;
            }
            if (!object.Equals(OboCompanies, other.OboCompanies))
            {
                return false;
            }
            if (!object.Equals(OboDetails, other.OboDetails))
            {
                return false;
            }
            if (!object.Equals(SelfDetails, other.SelfDetails))
            {
                return false;
            }
            if (!object.Equals(TraderDetails, other.TraderDetails))
            {
                return false;
            }
            if (!object.Equals(AccountDetails, other.AccountDetails))
            {
                return false;
            }
            if (!object.Equals(ComplianceProfiles, other.ComplianceProfiles))
            {
                return false;
            }
            if (ContentCase != other.ContentCase) {
                return false;
            }

			      return Equals(_unknownFields, other._unknownFields);
		    }

		    [System.Diagnostics.DebuggerNonUserCode]
		    [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
		    public override int GetHashCode()
		    {
			      int hash = 1;
            if (instrument_ != null)
            {
                hash ^= Instrument.GetHashCode();
            }
            if (contentCase_ == ContentOneofCase.AllegeCompanies) {
                hash ^= AllegeCompanies.GetHashCode();
              }
              if (contentCase_ == ContentOneofCase.OboCompanies) {
                hash ^= OboCompanies.GetHashCode();
              }
              if (contentCase_ == ContentOneofCase.OboDetails) {
                hash ^= OboDetails.GetHashCode();
              }
              if (contentCase_ == ContentOneofCase.SelfDetails) {
                hash ^= SelfDetails.GetHashCode();
              }
              if (contentCase_ == ContentOneofCase.TraderDetails) {
                hash ^= TraderDetails.GetHashCode();
              }
              if (contentCase_ == ContentOneofCase.AccountDetails) {
                hash ^= AccountDetails.GetHashCode();
              }
              if (contentCase_ == ContentOneofCase.ComplianceProfiles) {
                hash ^= ComplianceProfiles.GetHashCode();
              }
              hash ^= (int) contentCase_;
              if (_unknownFields != null)
              {
				        hash ^= _unknownFields.GetHashCode();
              }
			      return hash;
		    }

		    [System.Diagnostics.DebuggerNonUserCode]
		    [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
		    public override string ToString()
		    {
			      return Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
		    }

		    [System.Diagnostics.DebuggerNonUserCode]
		    [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
		    public void WriteTo(Google.Protobuf.CodedOutputStream output)
		    {
			      output.WriteRawMessage(this);
		    }

		    [System.Diagnostics.DebuggerNonUserCode]
		    [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
		    void Google.Protobuf.IBufferMessage.InternalWriteTo(ref Google.Protobuf.WriteContext output)
		    {
            if (instrument_ != null)
            {
                output.WriteRawTag(10);
                output.WriteMessage(Instrument);
            }
            if (contentCase_ == ContentOneofCase.AllegeCompanies) {
                output.WriteRawTag(18);
                output.WriteMessage(AllegeCompanies);
              }
              if (contentCase_ == ContentOneofCase.OboCompanies) {
                output.WriteRawTag(26);
                output.WriteMessage(OboCompanies);
              }
              if (contentCase_ == ContentOneofCase.OboDetails) {
                output.WriteRawTag(34);
                output.WriteMessage(OboDetails);
              }
              if (contentCase_ == ContentOneofCase.SelfDetails) {
                output.WriteRawTag(42);
                output.WriteMessage(SelfDetails);
              }
              if (contentCase_ == ContentOneofCase.TraderDetails) {
                output.WriteRawTag(50);
                output.WriteMessage(TraderDetails);
              }
              if (contentCase_ == ContentOneofCase.AccountDetails) {
                output.WriteRawTag(58);
                output.WriteMessage(AccountDetails);
              }
              if (contentCase_ == ContentOneofCase.ComplianceProfiles) {
                output.WriteRawTag(66);
                output.WriteMessage(ComplianceProfiles);
              }
              if (_unknownFields != null)
              {
				        _unknownFields.WriteTo(ref output);
              }
		    }

		    [System.Diagnostics.DebuggerNonUserCode]
		    [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
		    public int CalculateSize()
		    {
			      int size = 0;
            if (instrument_ != null)
            {
                size += 1 + Google.Protobuf.CodedOutputStream.ComputeMessageSize(Instrument);
            }
            if (contentCase_ == ContentOneofCase.AllegeCompanies) {
                size += 1 + Google.Protobuf.CodedOutputStream.ComputeMessageSize(AllegeCompanies);
              }
              if (contentCase_ == ContentOneofCase.OboCompanies) {
                size += 1 + Google.Protobuf.CodedOutputStream.ComputeMessageSize(OboCompanies);
              }
              if (contentCase_ == ContentOneofCase.OboDetails) {
                size += 1 + Google.Protobuf.CodedOutputStream.ComputeMessageSize(OboDetails);
              }
              if (contentCase_ == ContentOneofCase.SelfDetails) {
                size += 1 + Google.Protobuf.CodedOutputStream.ComputeMessageSize(SelfDetails);
              }
              if (contentCase_ == ContentOneofCase.TraderDetails) {
                size += 1 + Google.Protobuf.CodedOutputStream.ComputeMessageSize(TraderDetails);
              }
              if (contentCase_ == ContentOneofCase.AccountDetails) {
                size += 1 + Google.Protobuf.CodedOutputStream.ComputeMessageSize(AccountDetails);
              }
              if (contentCase_ == ContentOneofCase.ComplianceProfiles) {
                size += 1 + Google.Protobuf.CodedOutputStream.ComputeMessageSize(ComplianceProfiles);
              }
              if (_unknownFields != null)
              {
				        size += _unknownFields.CalculateSize();
              }
			      return size;
		    }

		    [System.Diagnostics.DebuggerNonUserCode]
		    [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
		    public void MergeFrom(IceBlockPermissionsRequest other)
		    {
			      if (other == null)
			      {
				        return;
			      }
            if (other.instrument_ != null)
            {
                if (instrument_ == null)
                {
                    Instrument = new InstrumentKey();
                }
                Instrument.MergeFrom(other.Instrument);
            }
            switch (other.ContentCase)
            {
                case ContentOneofCase.AllegeCompanies:
                    if (AllegeCompanies == null) {
                            AllegeCompanies = new IceBlockAllegeCompanyListRequest();
                          }
                          AllegeCompanies.MergeFrom(other.AllegeCompanies);
                    break;
                case ContentOneofCase.OboCompanies:
                    if (OboCompanies == null) {
                            OboCompanies = new IceBlockOboCompanyListRequest();
                          }
                          OboCompanies.MergeFrom(other.OboCompanies);
                    break;
                case ContentOneofCase.OboDetails:
                    if (OboDetails == null) {
                            OboDetails = new IceBlockOboCompanyDetailsPermissionsRequest();
                          }
                          OboDetails.MergeFrom(other.OboDetails);
                    break;
                case ContentOneofCase.SelfDetails:
                    if (SelfDetails == null) {
                            SelfDetails = new IceBlockSelfDetailsRequest();
                          }
                          SelfDetails.MergeFrom(other.SelfDetails);
                    break;
                case ContentOneofCase.TraderDetails:
                    if (TraderDetails == null) {
                            TraderDetails = new IceBlockOboTraderDetailsRequest();
                          }
                          TraderDetails.MergeFrom(other.TraderDetails);
                    break;
                case ContentOneofCase.AccountDetails:
                    if (AccountDetails == null) {
                            AccountDetails = new IceBlockOboAccountDetailsRequest();
                          }
                          AccountDetails.MergeFrom(other.AccountDetails);
                    break;
                case ContentOneofCase.ComplianceProfiles:
                    if (ComplianceProfiles == null) {
                            ComplianceProfiles = new IceBlockOboComplianceProfileRequest();
                          }
                          ComplianceProfiles.MergeFrom(other.ComplianceProfiles);
                    break;
			      }

			      _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
		    }

		    [System.Diagnostics.DebuggerNonUserCode]
		    [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
		    public void MergeFrom(Google.Protobuf.CodedInputStream input)
		    {
			      input.ReadRawMessage(this);
		    }

		    [System.Diagnostics.DebuggerNonUserCode]
		    [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
		    void Google.Protobuf.IBufferMessage.InternalMergeFrom(ref Google.Protobuf.ParseContext input)
		    {
			      uint tag;
			      while ((tag = input.ReadTag()) != 0)
			      {
				        switch(tag)
				        {
                    default:
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    case 10:
                        {
                            if (instrument_ == null)
                            {
                                Instrument = new InstrumentKey();
                            }
                            input.ReadMessage(Instrument);
                            break;
                        }
                    case 18:
                        {
                            IceBlockAllegeCompanyListRequest subBuilder = new IceBlockAllegeCompanyListRequest();
                            if (contentCase_ == ContentOneofCase.AllegeCompanies)
                            {
                                subBuilder.MergeFrom(AllegeCompanies);
                            }
                            input.ReadMessage(subBuilder);
                            AllegeCompanies = subBuilder;
                            break;
                        }
                    case 26:
                        {
                            IceBlockOboCompanyListRequest subBuilder = new IceBlockOboCompanyListRequest();
                            if (contentCase_ == ContentOneofCase.OboCompanies)
                            {
                                subBuilder.MergeFrom(OboCompanies);
                            }
                            input.ReadMessage(subBuilder);
                            OboCompanies = subBuilder;
                            break;
                        }
                    case 34:
                        {
                            IceBlockOboCompanyDetailsPermissionsRequest subBuilder = new IceBlockOboCompanyDetailsPermissionsRequest();
                            if (contentCase_ == ContentOneofCase.OboDetails)
                            {
                                subBuilder.MergeFrom(OboDetails);
                            }
                            input.ReadMessage(subBuilder);
                            OboDetails = subBuilder;
                            break;
                        }
                    case 42:
                        {
                            IceBlockSelfDetailsRequest subBuilder = new IceBlockSelfDetailsRequest();
                            if (contentCase_ == ContentOneofCase.SelfDetails)
                            {
                                subBuilder.MergeFrom(SelfDetails);
                            }
                            input.ReadMessage(subBuilder);
                            SelfDetails = subBuilder;
                            break;
                        }
                    case 50:
                        {
                            IceBlockOboTraderDetailsRequest subBuilder = new IceBlockOboTraderDetailsRequest();
                            if (contentCase_ == ContentOneofCase.TraderDetails)
                            {
                                subBuilder.MergeFrom(TraderDetails);
                            }
                            input.ReadMessage(subBuilder);
                            TraderDetails = subBuilder;
                            break;
                        }
                    case 58:
                        {
                            IceBlockOboAccountDetailsRequest subBuilder = new IceBlockOboAccountDetailsRequest();
                            if (contentCase_ == ContentOneofCase.AccountDetails)
                            {
                                subBuilder.MergeFrom(AccountDetails);
                            }
                            input.ReadMessage(subBuilder);
                            AccountDetails = subBuilder;
                            break;
                        }
                    case 66:
                        {
                            IceBlockOboComplianceProfileRequest subBuilder = new IceBlockOboComplianceProfileRequest();
                            if (contentCase_ == ContentOneofCase.ComplianceProfiles)
                            {
                                subBuilder.MergeFrom(ComplianceProfiles);
                            }
                            input.ReadMessage(subBuilder);
                            ComplianceProfiles = subBuilder;
                            break;
                          }
				        }
			      }
		    }
	  }
}
